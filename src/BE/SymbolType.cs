using Data;

namespace BE
{
	/// <summary>
	/// Kind of a symbol. Only Symbol_Normal pays on lines; wilds substitute for it; Scatter gives
	/// free spins and Bonus starts the bonus game.
	/// </summary>
	public enum SymbolType
	{
		Undefined,
		Symbol_Normal,
		Wild,
		Wild2X,
		Wild3X,
		Scatter,
		Bonus
	}
}
