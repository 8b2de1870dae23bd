/*
 * Platform codes with explicit, non-contiguous values, and the market types that Init takes.
 */
using UnityEngine;

namespace Talvovik
{    
    public enum Platform
    {
        /// <summary>
        /// SetConfiguration logs an error when given None.
        /// </summary>
        None = 0,
        iOS = 1,
        Android = 2,
        Standalone = 5,
        Web = 9,
    }
    
    public enum MarketType
    {
        GOOGLE,
        APPLE,
        FACEBOOK,
        HANGAME        
    }
}
