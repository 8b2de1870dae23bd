/*
 * Callback signatures. Each receives an OrangeResult, and the profile, detail and photo variants
 * add an optional payload that defaults to null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Talvovik
{
    public delegate void OrangeDelegate(OrangeResult result);
    public delegate void ProfileDelegate(OrangeResult result, Dictionary<long, ProfileInfo> profileDic = null);
    public delegate void DetailProfileDelegate(OrangeResult result, DetailProfileInfo detailProfile = null);
    public delegate void PhotoDelegate(OrangeResult result, Texture2D photo = null);
}
