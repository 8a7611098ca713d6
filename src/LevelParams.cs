/*
 * Holds the data for each player level: its index, a cumulative achievement threshold, a per-level
 * experience step, the gold paid on level-up, and the hourly and daily bonus tables. A static
 * default table covers levels 0 to 111. BuildLevelParams copies that table into an array sized by
 * maxUsedLevelIndex, and any level with no bonus of its own takes a copy of the previous level's
 * bonus. It then recomputes the experience steps for levels 5 to 69 and the thresholds for levels
 * 70 to 111, and extends the thresholds past 111 when more levels are requested. Finally it caps
 * the last entry.
 */
using UnityEngine;


public class LevelParams
{
    public readonly int mIndex;
    /// <summary>
    /// Starts at -1 for every default entry. Only levels 5 to 69 get a real value, set by
    /// LerpLevelSteppings. Extra levels copy the -1 from level 111, and the last entry is forced
    /// back to -1.
    /// </summary>
    public long  mRealExperienceStep{get;private set;}
    public readonly int mGoldPerLevelUp;
    /// <summary>
    /// This is a cumulative total, not a per-level amount: each level's value must be strictly
    /// greater than the one before. The default table holds -1 for levels 70 to 110, and
    /// LerpLevelAchievments overwrites those values.
    /// </summary>
    public long mLevelAchievments{get;private set;}
    public Bonus mBonus;


    /// <summary>
    /// Builds a copy that owns its own Bonus: it copies the source's bonus, or prevBonus when the
    /// source has none. With replaceIndex below zero, it keeps the source's index and threshold.
    /// Otherwise it takes replaceIndex as its index and adds addLevelAchievments to the source's
    /// threshold. Gold and experience step always come from the source.
    /// </summary>
    LevelParams(LevelParams that, Bonus prevBonus, int replaceIndex = -1, long addLevelAchievments = 10)
    {
        if (that.mBonus == null)
            mBonus = new Bonus(prevBonus);
        else
            mBonus = new Bonus(that.mBonus);

        if (replaceIndex >= 0)
        {
            Utility.Must(addLevelAchievments >= 0, "No Info");

            long levelAchievments = that.mLevelAchievments + addLevelAchievments;
            // Caps the threshold at long.MaxValue - 100, the same value BuildLevelParams gives the
            // top level.
            if (levelAchievments >= long.MaxValue - 100)
                levelAchievments = long.MaxValue - 100;

            this.mIndex = replaceIndex;
            this.mLevelAchievments = levelAchievments;
        }
        else
        {
            this.mIndex = that.mIndex;
            this.mLevelAchievments = that.mLevelAchievments;
        }

        this.mGoldPerLevelUp = that.mGoldPerLevelUp;
        this.mRealExperienceStep = that.mRealExperienceStep;
    }

    /// <summary>
    /// Used only by the default table. The bonus is stored as given and may be null, and the
    /// experience step starts at -1.
    /// </summary>
    LevelParams(int id, long levelAchievments, int goldPerLevelUp, Bonus bonus)
    {
        mIndex = id;
        mLevelAchievments = levelAchievments;
        mGoldPerLevelUp = goldPerLevelUp;
        mBonus = bonus;
        mRealExperienceStep = -1;
    }


    /// <summary>
    /// Entry 0 must carry a bonus, because BuildLevelParams uses it as the first value to inherit.
    /// A null bonus inherits the nearest earlier non-null one, so levels 1 to 6 reuse level 0's
    /// bonus and level 7 starts a new one. The thresholds for entries 70 to 111, including entry
    /// 111's value, are replaced during the build.
    /// </summary>
    static LevelParams[] msDefaultLevelParams = new LevelParams[]
    {
        /* Index, LevelAchievements, LevelUpGold, HourlyBonus_BRONZE, HourlyBonus_SILVER, HourlyBonus_GOLD, HourlyBonus_PLATINUM, HourlyBonus_DIAMOND, HourlyBonus_GIANT, 
        DailyBonus_BRONZE, DailyBonus_SILVER, DailyBonus_GOLD, DailyBonus_PLATINUM, DailyBonus_DIAMOND, DailyBonus_GIANT, */

        new LevelParams(0, 0,     500, new Bonus(500, 500, 600, 700, 800, 1000, string.Empty, 1500, 1500, 1700, 1900, 2100, 2300 )),
        new LevelParams(1, 1,     500, null),
        new LevelParams(2, 3000,  500, null),
        new LevelParams(3, 7000,  500, null),
        new LevelParams(4, 12000, 500, null),
        new LevelParams(5, 18000, 1000, null),
        new LevelParams(6, 25000, 1000, null),
        new LevelParams(7, 33000, 1000, new Bonus(1000, 1000, 1200, 1400, 1600, 2000, string.Empty, 2000, 2000, 2300, 2600, 2900, 3500 )),
        new LevelParams(8, 42000, 1000, null),
        new LevelParams(9, 52000, 1000, null),
        new LevelParams(10, 62000, 1500, null),
        new LevelParams(11, 72000, 1500, null),
        new LevelParams(12, 82000, 1500, null),
        new LevelParams(13, 92000, 1500, null),
        new LevelParams(14, 102000, 1500, null),
        new LevelParams(15, 116000, 1500, null),
        new LevelParams(16, 132000, 2000, new Bonus(1000, 1000, 1200, 1400, 1600, 2000, string.Empty, 3000, 3000, 3300, 3600, 3900, 4500 )),
        new LevelParams(17, 152000, 2000, null),
        new LevelParams(18, 172000, 2000, null),
        new LevelParams(19, 192000, 2000, null),
        new LevelParams(20, 212000, 2000, null),
        new LevelParams(21, 242000, 2000, null),
        new LevelParams(22, 272000, 2000, null),
        new LevelParams(23, 302000, 2000, null),
        new LevelParams(24, 422000, 2000, null),
        new LevelParams(25, 452000, 2500, new Bonus(1500, 1500, 1700, 1900, 2100, 2500, string.Empty, 3500, 3500, 3800, 4100, 4400, 5000 )),
        new LevelParams(26, 482000, 2500, null),
        new LevelParams(27, 512000, 2500, null),
        new LevelParams(28, 542000, 2500, null),
        new LevelParams(29, 572000, 2500, null),
        new LevelParams(30, 602000, 2500, null),
        new LevelParams(31, 642000, 2500, null),
        new LevelParams(32, 682000, 2500, null),
        new LevelParams(33, 722000, 2500, null),
        new LevelParams(34, 762000, 2500, null),
        new LevelParams(35, 802000, 3000, new Bonus(1500, 1500, 1700, 1900, 2100, 2500, string.Empty, 4000, 4000, 4300, 4600, 5000, 5500 )),
        new LevelParams(36, 842000, 3000, null),
        new LevelParams(37, 882000, 3000, null),
        new LevelParams(38, 922000, 3000, null),
        new LevelParams(39, 962000, 3000, null),
        new LevelParams(40, 1002000, 3000, null),
        new LevelParams(41, 1050000, 3000, null),
        new LevelParams(42, 1100000, 3000, null),
        new LevelParams(43, 1150000, 3000, null),
        new LevelParams(44, 1200000, 3000, null),
        new LevelParams(45, 1250000, 3500, new Bonus(2000, 2000, 2200, 2400, 2600, 3000, string.Empty, 5000, 5000, 5400, 5800, 6200, 6500 )),
        new LevelParams(46, 1300000, 3500, null),
        new LevelParams(47, 1350000, 3500, null),
        new LevelParams(48, 1400000, 3500, null),
        new LevelParams(49, 1450000, 3500, null),
        new LevelParams(50, 1500000, 3500, null),
        new LevelParams(51, 1550000, 3500, null),
        new LevelParams(52, 1610000, 3500, null),
        new LevelParams(53, 1670000, 3500, null),
        new LevelParams(54, 1730000, 3500, null),
        new LevelParams(55, 1790000, 3500, null),
        new LevelParams(56, 1850000, 3500, null),
        new LevelParams(57, 1910000, 3500, null),
        new LevelParams(58, 1970000, 3500, null),
        new LevelParams(59, 2030000, 3500, null),
        new LevelParams(60, 2100000, 4000, new Bonus(2500, 2500, 2700, 2900, 3100, 3500, string.Empty, 6000, 6000, 6500, 7000, 7500, 8000 )),
        new LevelParams(61, 2200000, 4000, null),
        new LevelParams(62, 2300000, 4000, null),
        new LevelParams(63, 2400000, 4000, null),
        new LevelParams(64, 2500000, 4000, null),
        new LevelParams(65, 2600000, 4000, null),
        new LevelParams(66, 2700000, 4000, null),
        new LevelParams(67, 2800000, 4000, null),
        new LevelParams(68, 2900000, 4000, null),
        new LevelParams(69, 3000000, 4000, null),
        new LevelParams(70, -1, 4500, new Bonus(2500, 2500, 2700, 2900, 3100, 3500, string.Empty, 7000, 7000, 7400, 7800, 8200, 8500 )),
        new LevelParams(71, -1, 4500, null),
        new LevelParams(72, -1, 4500, null),
        new LevelParams(73, -1, 4500, null),
        new LevelParams(74, -1, 4500, null),
        new LevelParams(75, -1, 4500, null),
        new LevelParams(76, -1, 4500, null),
        new LevelParams(77, -1, 4500, null),
        new LevelParams(78, -1, 4500, null),
        new LevelParams(79, -1, 4500, null),
        new LevelParams(80, -1, 4500, null),
        new LevelParams(81, -1, 4500, null),
        new LevelParams(82, -1, 4500, null),
        new LevelParams(83, -1, 4500, null),
        new LevelParams(84, -1, 5000, new Bonus(2500, 2500, 2700, 2900, 3100, 3500, string.Empty, 8000, 8000, 8400, 8800, 9200, 9500 )),
        new LevelParams(85, -1, 5000, null),
        new LevelParams(86, -1, 5000, null),
        new LevelParams(87, -1, 5000, null),
        new LevelParams(88, -1, 5000, null),
        new LevelParams(89, -1, 5000, null),
        new LevelParams(90, -1, 5000, null),
        new LevelParams(91, -1, 5000, null),
        new LevelParams(92, -1, 5000, null),
        new LevelParams(93, -1, 5000, null),
        new LevelParams(94, -1, 5000, null),
        new LevelParams(95, -1, 5500, null),
        new LevelParams(96, -1, 5500, null),
        new LevelParams(97, -1, 5500, null),
        new LevelParams(98, -1, 5500, null),
        new LevelParams(99, -1, 5500, null),
        new LevelParams(100, -1, 5500, null),
        new LevelParams(101, -1, 5500, null),
        new LevelParams(102, -1, 5500, null),
        new LevelParams(103, -1, 6000, null),
        new LevelParams(104, -1, 6000, null),
        new LevelParams(105, -1, 6000, null),
        new LevelParams(106, -1, 6000, null),
        new LevelParams(107, -1, 6000, null),
        new LevelParams(108, -1, 6000, null),
        new LevelParams(109, -1, 6000, null),
        new LevelParams(110, -1, 6000, null),
        new LevelParams(111, 11000000, 6000, null),
                                                     
    };


    /// <summary>
    /// The copy loop writes indices 0 to 111, so maxUsedLevelIndex must be at least 111. The order
    /// matters: the threshold pass at 70 reads levels 68 and 69, and the extension reads the
    /// rebuilt levels 110 and 111.
    /// </summary>
    public static LevelParams[] BuildLevelParams(int maxUsedLevelIndex, float maxLevelAchievmentsGrowFactor)
    {
        // One slot per level from 0 to maxUsedLevelIndex inclusive.
        var result = new LevelParams[maxUsedLevelIndex + 1];

        var prevBonus = msDefaultLevelParams[0].mBonus;
        Utility.Must(prevBonus != null, "No Info");
        //copy defaults
        for (int i = 0; i <= 111; i++)
        {
            // Passes the bonus of the level just copied, so a chain of null bonuses all receive
            // copies of the same earlier bonus.
            result[i] = new LevelParams(msDefaultLevelParams[i], prevBonus);
            prevBonus = result[i].mBonus;
        }

        //update experience step of levelups, lerp between 5 and 69 lvls
        LerpLevelSteppings(result, 5, 69, 7 * 1000, 150 * 1000);
        //update real experience amount for level up, lerp between 70 and 111 lvls
        LerpLevelAchievments(result, 70, 111, 155 * 1000, 250 * 1000);
        //add an additional lvls because number of lvls > default lvls
        if(maxUsedLevelIndex >= msDefaultLevelParams.Length)
            BuildAdditionalLevelParams(result, maxLevelAchievmentsGrowFactor);

        // Runs last, so it overrides whatever the passes above computed for the top level,
        // including level 111 when maxUsedLevelIndex is exactly 111.
        result[result.Length - 1].mLevelAchievments = long.MaxValue - 100;
        result[result.Length - 1].mRealExperienceStep = -1;
        return result;
    }

    /// <summary>
    /// Every extra level is built from level 111, not from the level just before it: level 111 + d
    /// gets level 111's threshold plus t * d * prevDelta. For example, with t = 1, levels 112 and
    /// 113 sit one and two deltas above level 111. Gold and bonus are also copied from level 111.
    /// </summary>
    static void BuildAdditionalLevelParams(LevelParams[] result, float maxLevelAchievmentsGrowFactor)
    {
        var prev = result[111];
        var prevDelta = result[111].mLevelAchievments - result[110].mLevelAchievments;
        // The delta must be positive; otherwise the added amounts would not raise the thresholds.
        Utility.Must(prevDelta > 0, "No Info");

        int d = 0;
        for (int usedId = 112; usedId < result.Length; usedId++)
        {
            d++;

            var t = LerpAchievmentsGrow(result, usedId, maxLevelAchievmentsGrowFactor);

            // The product is a float and is truncated to a long when passed below.
            var r = t * d * prevDelta;
            result[usedId] = new LevelParams( prev, null, usedId, (long)r);

            // Stops the build if truncation or the cap leaves a level's threshold no higher than
            // the one before it.
            Utility.Must(result[usedId].mLevelAchievments > result[usedId - 1].mLevelAchievments, "No Info");
        }        
    }

    /// <summary>
    /// Overwrites the experience step of each level from startLevelIndex to endLevelIndex
    /// inclusive. Each value is Utility.LerpClamp of the two step amounts over that index range,
    /// truncated to a long.
    /// </summary>
    static void LerpLevelSteppings(LevelParams[] result, int startLevelIndex, int endLevelIndex, long startStepping, long endStepping)
    {
        for (int i = startLevelIndex; i <= endLevelIndex; i++)
            result[i].mRealExperienceStep = (long)Utility.LerpClamp(startStepping, endStepping, startLevelIndex, endLevelIndex, i);
    }


    /// <summary>
    /// Rebuilds the thresholds as a running sum, so startLvlId must be at least 2. Each level adds
    /// the LerpClamp amount for its index to the previous level's total.
    /// </summary>
    static void LerpLevelAchievments(LevelParams[] result, int startLvlId, int endLvlId, long expStartStep, long expEndStep)
    {         
        // The starting base extends the last known gap. With the default table, level 69 is
        // 3000000 and level 68 is 2900000, so the base is 3100000 and level 70 becomes 3100000
        // plus its amount.
        long prev = result[startLvlId - 1].mLevelAchievments + (result[startLvlId - 1].mLevelAchievments - result[startLvlId - 2].mLevelAchievments);

        for (int i = startLvlId; i <= endLvlId; i++)
        {
            result[i].mLevelAchievments = prev + (long)Utility.LerpClamp(expStartStep, expEndStep, startLvlId, endLvlId, i);
            prev = result[i].mLevelAchievments;
        }
    }


    static float LerpAchievmentsGrow(LevelParams[] LParams, int usedId, float maxLevelAchievmentsGrowFactor)
    {
        // Valid only for levels past 111, with a growth factor of at least 1. The result is
        // Utility.LerpClamp from 1 to the factor across indices 111 through the last index.
        Utility.Must(111 < usedId && maxLevelAchievmentsGrowFactor >= 1, "No Info");
        return Utility.LerpClamp(1, maxLevelAchievmentsGrowFactor, 111, LParams.Length - 1, usedId);
    }


    // - TYPES -

    public class Bonus
    {
        /// <summary>
        /// Both arrays hold six amounts, indexed by a saved progress index from 0 to 5.
        /// </summary>
        public int[] mHourly;
        public int[] mDaily;


        public Bonus(int h0, int h1, int h2, int h3, int h4, int h5, string separator,
                     int d0, int d1, int d2, int d3, int d4, int d5)
        {
            mHourly = new int[]{ h0, h1, h2, h3, h4, h5 };
            mDaily = new int[]{ d0, d1, d2, d3, d4, d5 };
        }

        /// <summary>
        /// Clones the arrays so that levels sharing an inherited bonus never share the same array
        /// instance.
        /// </summary>
        public Bonus(Bonus that)
        {
            mHourly = that.mHourly.Clone() as int[];
            mDaily = that.mDaily.Clone() as int[];
        }

        public int GetDailyBonus()
        {
            var uindex = PlayerPrefsUtility.
                GetInt_CurrDailyBonusProgressIndex(0);

            // Clamping keeps an out-of-range saved index inside the array: a saved 9 reads entry
            // 5, and a saved -1 reads entry 0.
            uindex = Mathf.Clamp(uindex, 0, 5);
            return mDaily[uindex];
        }

        public int GetHourlyBonus()
        {
            var uindex = PlayerPrefsUtility.
                GetInt_CurrHourlyBonusProgressIndex(0);
            
            uindex = Mathf.Clamp(uindex, 0, 5);
            return mHourly[uindex];
        }
    }
}
