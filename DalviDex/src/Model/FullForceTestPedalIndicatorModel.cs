/*
 * Carries one settable flag telling whether the left pedal is visible, which is false by default.
 */
using System.Security.Cryptography;

namespace DalviDex.Model
{
    public class FullForceTestPedalIndicatorModel
    {
        public bool IsLeftPedalVisible { set; get; }
    }
}
