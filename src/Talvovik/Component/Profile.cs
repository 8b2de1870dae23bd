using System.Collections.Generic;
using CaldaNix.Internal;

namespace Talvovik.Component
{
    /// <summary>
    /// IProfile as OrangeImpl.GetComponent hands it out; each call registers its callback and goes
    /// on to ProfileImpl with the handle.
    /// </summary>
    internal class Profile : ProfileImpl, IProfile
    {
        public void LoadProfile(List<long> memberNoList, ProfileDelegate callback)
        {
            base.LoadProfile(CallbackHandler.AddCallback(callback), memberNoList);
        }

        public void LoadDetailProfile(long memberNo, DetailProfileDelegate callback)
        {
            base.LoadDetailProfile(CallbackHandler.AddCallback(callback), memberNo);
        }

        public void DownloadProfilePhoto(string photoUrl, PhotoDelegate callback)
        {
            base.DownloadProfilePhoto(CallbackHandler.AddCallback(callback), photoUrl);
        }
    }
}
