namespace PaddleGame
{
	/// <summary>
	/// Values are single bits, so directions can be combined with bitwise OR; None is zero.
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Up
		/// </summary>
		Up      = 1,
		/// <summary>
		/// Down
		/// </summary>
		Down    = 2,
		/// <summary>
		/// Left
		/// </summary>
		Left    = 4,
		/// <summary>
		/// Right
		/// </summary>
		Right   = 8,
        None = 0
	}
}
