using System;

namespace IDWedgePro
{
    /**<Enum for the Type of Card being scanned.
     DriverLicense:         01
     CreditCard:            02
     OneDBarcode:           03
     Custom Magnetic:       04
    */
    public enum CardType
    {
        /// <summary>
        /// These numbers are part of the contract, so renumbering changes what callers receive.
        /// </summary>
        DriverLicense = 1,
        CreditCard = 2,
        OneDBarcode = 3,
        CustomMagnetic = 4,
    }
}
