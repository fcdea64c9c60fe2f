namespace Ixberex
{
    // Panels of the credit service's own UI.
    public enum CreditUI
    {
        CreditWithdrawPanel,
        MyInfoPanel,
    }
}
