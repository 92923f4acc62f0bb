namespace Com.Cymerio.Diagnostics.Util
{
	/// <summary>
	/// Two values kept together; serialized as {"first": ..., "second": ...}.
	/// </summary>
	public class Pair<F, S>
	{
		public readonly F first;
		public readonly S second;

		public Pair(F first, S second)
		{
			this.first = first;
			this.second = second;
		}
	}
}
