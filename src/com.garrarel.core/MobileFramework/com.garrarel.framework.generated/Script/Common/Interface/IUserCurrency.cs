/// <summary>
/// A currency type and quantity, with a check for affording an amount.
/// </summary>
public interface IUserCurrency
{
    ECurrencyType CurrencyType { get; }
    int Quantity { get; }

    bool IsEnoughFund(int aQuantity);
}
