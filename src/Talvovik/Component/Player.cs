/*
 * Maps IPlayer onto PlayerImpl. Each Modify or Upload call first registers the game's callback
 * with CallbackHandler, then calls the base method of the same name with the returned handle in
 * front of the value. That swaps the order of the public signature. The profile query needs no
 * callback and answers at once through GetPlayerProfileInfo.
 */
using CaldaNix.Internal;

namespace Talvovik.Component
{
    /// <summary>
    /// IPlayer as OrangeImpl.GetComponent hands it out; each call registers its callback and goes
    /// on to PlayerImpl with the handle.
    /// </summary>
    internal class Player : PlayerImpl, IPlayer
    {
        /// <summary>
        /// This is the only member here that is synchronous, so its answer is whatever PlayerImpl
        /// holds when it is called.
        /// </summary>
        public string GetPlayerProfile(PlayerInfoType type)
        {
            return GetPlayerProfileInfo(type);
        }

        public void ModifyNickname(string nickname, OrangeDelegate callback)
        {
            // The call goes through base so that it reaches PlayerImpl's overload, which takes the
            // handle first, and not this public method. Both have the same name, so the handle
            // argument must stay first.
            base.ModifyNickname(CallbackHandler.AddCallback(callback), nickname);
        }

        public void ModifyAge(string birth, OrangeDelegate callback)
        {
            base.ModifyAge(CallbackHandler.AddCallback(callback), birth);
        }

        public void ModifyGender(GenderType gender, OrangeDelegate callback)
        {
            base.ModifyGender(CallbackHandler.AddCallback(callback), gender);
        }

        public void ModifyStatusMessage(string statusMessage, OrangeDelegate callback)
        {
            base.ModifyStatusMessage(CallbackHandler.AddCallback(callback), statusMessage);
        }

        public void UploadProfilePhoto(byte[] photo, ImageType type, OrangeDelegate callback)
        {
            base.UploadProfilePhoto(CallbackHandler.AddCallback(callback), photo, type);
        }
    }
}
