namespace PluginProps
{
    ///<summary>
    ///This enum show the result of inApp using IabResult in java
    ///with the event "inAppCallback"
    ///Each value is created from the browser of code in java from the InAppPurchase.java
    ///with String message
    ///</summary>
    public enum InAppType
    {
        /// <summary>
        /// Numeric values must match the codes sent with the inAppCallback event; do not renumber
        /// them.
        /// </summary>
        InAppNoPayment = 0,
        InAppNoWantToBuy = 1,
        InAppWantToBuy = 2,
        InAppFailed = 3,
        InAppRestored = 4,
        InAppRestoredFailed = 5,
        InAppBuyed = 6,
        InAppRefound = 7
    }
}
