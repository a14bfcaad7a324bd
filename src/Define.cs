namespace NaBase
{
	public static class Define
	{
		// how a scroll moves to its target
		public enum TweenType
		{
			immediate,
		}
	}
}
