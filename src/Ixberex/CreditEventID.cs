namespace Ixberex
{
    // Sent through EventSystem beside the game's EventID (0..), so the values start at 1000.
    public enum CreditEventID
    {
        OnCreditPtUpdate = 1000,
        OnCreditUserInfoFetched,
        OnCreditTaskTrigger,
    }
}
