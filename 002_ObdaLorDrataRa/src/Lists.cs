namespace ObdaLor.DrataRa
{
	// The relation list files (CBugRelation.cs, CBugRelationList.cs, CCustomerRelationList.cs)
	// name these in using aliases (_Lt, _Li, _Ls, _Lo, _Lk) and use none of their members.
	internal static class Lists<T>
	{
	}

	internal sealed class CKeyValue<TKey, TValue>
	{
	}
}
