/// <summary>
/// Message texts, in English.
/// </summary>
public static class LanguageHelper
{
	/// <summary>
	/// Numbers are joined as plain digits with no grouping, so 1500 gives "You got 1500 coins!".
	/// </summary>
	public static string GetMessagePurchaseCoinText(int coins)
	{
		return "You got " + coins + " coins!";
	}

	public static string GetMessagePurchaseGemText(int gems)
	{
		return "You got " + gems + " gems!";
	}

	public static string GetMessagePurchaseFailText()
	{
		return "Purchase failed. Please try again.";
	}

	public static string GetMessageNotEnoughGemsText(int gemPrice)
	{
		return "You need " + gemPrice + " gems for this item.";
	}
}
