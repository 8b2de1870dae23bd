/*
 * Service zones. OrangeImpl stores one, and its ServiceZone property returns the member name, such
 * as "REAL_KR".
 */
namespace Talvovik
{
    public enum ServiceZone
    {
        DEV_KR,
        ALPHA_KR,
        ALPHA_JP,
        REAL_KR,
        REAL_US
    }
}
