namespace DRARITEC.IAP
{
	/// <summary>
	/// The comments on the first two members are in Russian; the subscription members encode their
	/// period in the name.
	/// </summary>
	public enum ProductType 
	{
		Consumable, // в том числе и просто одноразовые покупки. Коины там, и т.п.
		NonConsumable, // в том числе и новые премиум товары вроде ремонтной комнаты.
		Subscription1Week,
		Subscription1Month,
		Subscription3Months,
		Subscription6Months,
		Subscription1Year,
	}
}
