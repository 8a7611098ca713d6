// DeveloperMenu's table rows: each of its OnButtonSwitch_ handlers builds an array of rows, one
// value per constructor argument in declaration order, and reads the values back by name from the
// row it switches to.

/// <summary>
/// An offer-timer row (OnButtonSwitch_OfferTimerParams).
/// </summary>
public sealed class dg<TSpins, TD1, TD2, TAttentionAnimDelay>
{
	public TSpins spins { get; }
	public TD1 d1 { get; }
	public TD2 d2 { get; }
	public TAttentionAnimDelay attentionAnimDelay { get; }

	public dg(TSpins spins, TD1 d1, TD2 d2, TAttentionAnimDelay attentionAnimDelay)
	{
		this.spins = spins;
		this.d1 = d1;
		this.d2 = d2;
		this.attentionAnimDelay = attentionAnimDelay;
	}
}

/// <summary>
/// A bonus-symbol chance row (OnButtonSwitch_BonusSymbolChance_SlotGameProbabilityCtrl).
/// </summary>
public sealed class dh<TCNo, TCYes_1_2, TCYes_3_5, TCYes_6, TTime, TSpins>
{
	public TCNo cNo { get; }
	public TCYes_1_2 cYes_1_2 { get; }
	public TCYes_3_5 cYes_3_5 { get; }
	public TCYes_6 cYes_6 { get; }
	public TTime time { get; }
	public TSpins spins { get; }

	public dh(TCNo cNo, TCYes_1_2 cYes_1_2, TCYes_3_5 cYes_3_5, TCYes_6 cYes_6, TTime time, TSpins spins)
	{
		this.cNo = cNo;
		this.cYes_1_2 = cYes_1_2;
		this.cYes_3_5 = cYes_3_5;
		this.cYes_6 = cYes_6;
		this.time = time;
		this.spins = spins;
	}
}

/// <summary>
/// A scatter-symbol chance row (OnButtonSwitch_ScatterSymbolChance_SlotGameProbabilityCtrl).
/// </summary>
public sealed class di<TCNo, TCIn, TCYes_1_2, TCYes_3_5, TCYes_6, TTime, TSpins>
{
	public TCNo cNo { get; }
	public TCIn cIn { get; }
	public TCYes_1_2 cYes_1_2 { get; }
	public TCYes_3_5 cYes_3_5 { get; }
	public TCYes_6 cYes_6 { get; }
	public TTime time { get; }
	public TSpins spins { get; }

	public di(TCNo cNo, TCIn cIn, TCYes_1_2 cYes_1_2, TCYes_3_5 cYes_3_5, TCYes_6 cYes_6, TTime time, TSpins spins)
	{
		this.cNo = cNo;
		this.cIn = cIn;
		this.cYes_1_2 = cYes_1_2;
		this.cYes_3_5 = cYes_3_5;
		this.cYes_6 = cYes_6;
		this.time = time;
		this.spins = spins;
	}
}
