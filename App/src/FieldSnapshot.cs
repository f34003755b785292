/*
 * Holds a fixed table of 213 Identifier values, each built in the constructor from a signed
 * integer and a small second number. The values can be read unsorted through EnumerateEntries or
 * as a cached sorted array. GetSortedEntries collects whatever FieldValueEnumerator yields, sorts
 * it once with the comparison kept by the nested ComparerCache, and returns that same array on
 * every later call. A lock on the instance ensures that only one thread builds the array when the
 * first calls overlap. A separate isOrdered flag is stored and returned through its own getter and
 * setter.
 */
using System;
using System.Collections.Generic;

internal sealed partial class FieldSnapshot
{
	/// <summary>
	/// The RegistryEntry fields are readonly, so they get values only in the constructor and never
	/// change afterward; this is what lets GetSortedEntries cache its result without rebuilding it.
	/// </summary>
	public readonly Identifier RegistryEntry001;
	public readonly Identifier RegistryEntry002;
	public readonly Identifier RegistryEntry003;
	public readonly Identifier RegistryEntry004;
	public readonly Identifier RegistryEntry005;
	public readonly Identifier RegistryEntry006;
	public readonly Identifier RegistryEntry007;
	public readonly Identifier RegistryEntry008;
	public readonly Identifier RegistryEntry009;
	public readonly Identifier RegistryEntry010;
	public readonly Identifier RegistryEntry011;
	public readonly Identifier RegistryEntry012;
	public readonly Identifier RegistryEntry013;
	public readonly Identifier RegistryEntry014;
	public readonly Identifier RegistryEntry015;
	public readonly Identifier RegistryEntry016;
	public readonly Identifier RegistryEntry017;
	public readonly Identifier RegistryEntry018;
	public readonly Identifier RegistryEntry019;
	public readonly Identifier RegistryEntry020;
	public readonly Identifier RegistryEntry021;
	public readonly Identifier RegistryEntry022;
	public readonly Identifier RegistryEntry023;
	public readonly Identifier RegistryEntry024;
	public readonly Identifier RegistryEntry025;
	public readonly Identifier RegistryEntry026;
	public readonly Identifier RegistryEntry027;
	public readonly Identifier RegistryEntry028;
	public readonly Identifier RegistryEntry029;
	public readonly Identifier RegistryEntry030;
	public readonly Identifier RegistryEntry031;
	public readonly Identifier RegistryEntry032;
	public readonly Identifier RegistryEntry033;
	public readonly Identifier RegistryEntry034;
	public readonly Identifier RegistryEntry035;
	public readonly Identifier RegistryEntry036;
	public readonly Identifier RegistryEntry037;
	public readonly Identifier RegistryEntry038;
	public readonly Identifier RegistryEntry039;
	public readonly Identifier RegistryEntry040;
	public readonly Identifier RegistryEntry041;
	public readonly Identifier RegistryEntry042;
	public readonly Identifier RegistryEntry043;
	public readonly Identifier RegistryEntry044;
	public readonly Identifier RegistryEntry045;
	public readonly Identifier RegistryEntry046;
	public readonly Identifier RegistryEntry047;
	public readonly Identifier RegistryEntry048;
	public readonly Identifier RegistryEntry049;
	public readonly Identifier RegistryEntry050;
	public readonly Identifier RegistryEntry051;
	public readonly Identifier RegistryEntry052;
	public readonly Identifier RegistryEntry053;
	public readonly Identifier RegistryEntry054;
	public readonly Identifier RegistryEntry055;
	public readonly Identifier RegistryEntry056;
	public readonly Identifier RegistryEntry057;
	public readonly Identifier RegistryEntry058;
	public readonly Identifier RegistryEntry059;
	public readonly Identifier RegistryEntry060;
	public readonly Identifier RegistryEntry061;
	public readonly Identifier RegistryEntry062;
	public readonly Identifier RegistryEntry063;
	public readonly Identifier RegistryEntry064;
	public readonly Identifier RegistryEntry065;
	public readonly Identifier RegistryEntry066;
	public readonly Identifier RegistryEntry067;
	public readonly Identifier RegistryEntry068;
	public readonly Identifier RegistryEntry069;
	public readonly Identifier RegistryEntry070;
	public readonly Identifier RegistryEntry071;
	public readonly Identifier RegistryEntry072;
	public readonly Identifier RegistryEntry073;
	public readonly Identifier RegistryEntry074;
	public readonly Identifier RegistryEntry075;
	public readonly Identifier RegistryEntry076;
	public readonly Identifier RegistryEntry077;
	public readonly Identifier RegistryEntry078;
	/// <summary>
	/// Starts false, and only IsOrdered and SetIsOrdered read and write it, with no locking.
	/// </summary>
	private bool isOrdered;
	public readonly Identifier RegistryEntry079;
	public readonly Identifier RegistryEntry080;
	public readonly Identifier RegistryEntry081;
	public readonly Identifier RegistryEntry082;
	public readonly Identifier RegistryEntry083;
	public readonly Identifier RegistryEntry084;
	public readonly Identifier RegistryEntry085;
	public readonly Identifier RegistryEntry086;
	public readonly Identifier RegistryEntry087;
	public readonly Identifier RegistryEntry088;
	public readonly Identifier RegistryEntry089;
	public readonly Identifier RegistryEntry090;
	public readonly Identifier RegistryEntry091;
	public readonly Identifier RegistryEntry092;
	public readonly Identifier RegistryEntry093;
	public readonly Identifier RegistryEntry094;
	public readonly Identifier RegistryEntry095;
	public readonly Identifier RegistryEntry096;
	public readonly Identifier RegistryEntry097;
	/// <summary>
	/// Null until the first GetSortedEntries call, then holds the sorted array; nothing here clears
	/// it, so every later call returns that same array instance.
	/// </summary>
	private Identifier[] sortedEntries;
	public readonly Identifier RegistryEntry098;
	public readonly Identifier RegistryEntry099;
	public readonly Identifier RegistryEntry100;
	public readonly Identifier RegistryEntry101;
	public readonly Identifier RegistryEntry102;
	public readonly Identifier RegistryEntry103;
	public readonly Identifier RegistryEntry104;
	public readonly Identifier RegistryEntry105;
	public readonly Identifier RegistryEntry106;
	public readonly Identifier RegistryEntry107;
	public readonly Identifier RegistryEntry108;
	public readonly Identifier RegistryEntry109;
	public readonly Identifier RegistryEntry110;
	public readonly Identifier RegistryEntry111;
	public readonly Identifier RegistryEntry112;
	public readonly Identifier RegistryEntry113;
	public readonly Identifier RegistryEntry114;
	public readonly Identifier RegistryEntry115;
	public readonly Identifier RegistryEntry116;
	public readonly Identifier RegistryEntry117;
	public readonly Identifier RegistryEntry118;
	public readonly Identifier RegistryEntry119;
	public readonly Identifier RegistryEntry120;
	public readonly Identifier RegistryEntry121;
	public readonly Identifier RegistryEntry122;
	public readonly Identifier RegistryEntry123;
	public readonly Identifier RegistryEntry124;
	public readonly Identifier RegistryEntry125;
	public readonly Identifier RegistryEntry126;
	public readonly Identifier RegistryEntry127;
	public readonly Identifier RegistryEntry128;
	public readonly Identifier RegistryEntry129;
	public readonly Identifier RegistryEntry130;
	public readonly Identifier RegistryEntry131;
	public readonly Identifier RegistryEntry132;
	public readonly Identifier RegistryEntry133;
	public readonly Identifier RegistryEntry134;
	public readonly Identifier RegistryEntry135;
	public readonly Identifier RegistryEntry136;
	public readonly Identifier RegistryEntry137;
	public readonly Identifier RegistryEntry138;
	public readonly Identifier RegistryEntry139;
	public readonly Identifier RegistryEntry140;
	public readonly Identifier RegistryEntry141;
	public readonly Identifier RegistryEntry142;
	public readonly Identifier RegistryEntry143;
	public readonly Identifier RegistryEntry144;
	public readonly Identifier RegistryEntry145;
	public readonly Identifier RegistryEntry146;
	public readonly Identifier RegistryEntry147;
	public readonly Identifier RegistryEntry148;
	public readonly Identifier RegistryEntry149;
	public readonly Identifier RegistryEntry150;
	public readonly Identifier RegistryEntry151;
	public readonly Identifier RegistryEntry152;
	public readonly Identifier RegistryEntry153;
	public readonly Identifier RegistryEntry154;
	public readonly Identifier RegistryEntry155;
	public readonly Identifier RegistryEntry156;
	public readonly Identifier RegistryEntry157;
	public readonly Identifier RegistryEntry158;
	public readonly Identifier RegistryEntry159;
	public readonly Identifier RegistryEntry160;
	public readonly Identifier RegistryEntry161;
	public readonly Identifier RegistryEntry162;
	public readonly Identifier RegistryEntry163;
	public readonly Identifier RegistryEntry164;
	public readonly Identifier RegistryEntry165;
	public readonly Identifier RegistryEntry166;
	public readonly Identifier RegistryEntry167;
	public readonly Identifier RegistryEntry168;
	public readonly Identifier RegistryEntry169;
	public readonly Identifier RegistryEntry170;
	public readonly Identifier RegistryEntry171;
	public readonly Identifier RegistryEntry172;
	public readonly Identifier RegistryEntry173;
	public readonly Identifier RegistryEntry174;
	public readonly Identifier RegistryEntry175;
	public readonly Identifier RegistryEntry176;
	public readonly Identifier RegistryEntry177;
	public readonly Identifier RegistryEntry178;
	public readonly Identifier RegistryEntry179;
	public readonly Identifier RegistryEntry180;
	public readonly Identifier RegistryEntry181;
	public readonly Identifier RegistryEntry182;
	public readonly Identifier RegistryEntry183;
	public readonly Identifier RegistryEntry184;
	public readonly Identifier RegistryEntry185;
	public readonly Identifier RegistryEntry186;
	public readonly Identifier RegistryEntry187;
	public readonly Identifier RegistryEntry188;
	public readonly Identifier RegistryEntry189;
	public readonly Identifier RegistryEntry190;
	public readonly Identifier RegistryEntry191;
	public readonly Identifier RegistryEntry192;
	public readonly Identifier RegistryEntry193;
	public readonly Identifier RegistryEntry194;
	public readonly Identifier RegistryEntry195;
	public readonly Identifier RegistryEntry196;
	public readonly Identifier RegistryEntry197;
	public readonly Identifier RegistryEntry198;
	public readonly Identifier RegistryEntry199;
	public readonly Identifier RegistryEntry200;
	public readonly Identifier RegistryEntry201;
	public readonly Identifier RegistryEntry202;
	public readonly Identifier RegistryEntry203;
	public readonly Identifier RegistryEntry204;
	public readonly Identifier RegistryEntry205;
	public readonly Identifier RegistryEntry206;
	public readonly Identifier RegistryEntry207;
	public readonly Identifier RegistryEntry208;
	public readonly Identifier RegistryEntry209;
	public readonly Identifier RegistryEntry210;
	public readonly Identifier RegistryEntry211;
	public readonly Identifier RegistryEntry212;
	/// <summary>
	/// The numbering runs from 001 to 213 without gaps; two private fields sit among these
	/// declarations but are not Identifier entries.
	/// </summary>
	public readonly Identifier RegistryEntry213;

	/// <summary>
	/// Assigns all 213 readonly entries, one per line, in an order unrelated to their numbers. No
	/// assignment reads another field, so reordering these lines changes no value.
	/// </summary>
	public FieldSnapshot()
	{
		// Each Identifier takes a signed 32-bit integer first and a small number second. Most
		// entries pass 3 as the second argument, and the rest use 0, 1, 2, 4, 5, 6, 8, 10, 11 or
		// 12.
		RegistryEntry159 = new Identifier(2092225052, 10);
		RegistryEntry179 = new Identifier(6395757, 3);
		RegistryEntry069 = new Identifier(-1347762119, 3);
		RegistryEntry097 = new Identifier(1007367878, 10);
		RegistryEntry044 = new Identifier(-1427341416, 10);
		RegistryEntry053 = new Identifier(-2104540057, 10);
		RegistryEntry164 = new Identifier(-816340743, 3);
		RegistryEntry041 = new Identifier(1084538874, 3);
		RegistryEntry191 = new Identifier(-1916191821, 3);
		RegistryEntry027 = new Identifier(-2025177613, 3);
		RegistryEntry107 = new Identifier(-921794985, 3);
		RegistryEntry136 = new Identifier(-249695205, 5);
		RegistryEntry063 = new Identifier(1005633037, 3);
		RegistryEntry103 = new Identifier(2075624667, 3);
		RegistryEntry068 = new Identifier(1354440006, 10);
		RegistryEntry163 = new Identifier(389180286, 3);
		RegistryEntry123 = new Identifier(-126017696, 3);
		RegistryEntry101 = new Identifier(-1292112088, 3);
		RegistryEntry212 = new Identifier(-521514638, 3);
		RegistryEntry032 = new Identifier(-442859150, 5);
		RegistryEntry106 = new Identifier(-1812668514, 3);
		RegistryEntry211 = new Identifier(1577394470, 3);
		RegistryEntry006 = new Identifier(-2027530630, 3);
		RegistryEntry011 = new Identifier(-1400241931, 3);
		RegistryEntry130 = new Identifier(85919789, 5);
		RegistryEntry183 = new Identifier(-1710842965, 3);
		RegistryEntry091 = new Identifier(264295546, 3);
		RegistryEntry169 = new Identifier(-1239443327, 3);
		RegistryEntry125 = new Identifier(843759812, 3);
		RegistryEntry039 = new Identifier(1405920874, 8);
		RegistryEntry052 = new Identifier(-1017866416, 3);
		RegistryEntry142 = new Identifier(-217225947, 3);
		RegistryEntry098 = new Identifier(1844892926, 3);
		RegistryEntry028 = new Identifier(2101608090, 3);
		RegistryEntry186 = new Identifier(-1271447401, 3);
		RegistryEntry144 = new Identifier(-204905369, 3);
		RegistryEntry058 = new Identifier(-1744486507, 3);
		RegistryEntry029 = new Identifier(-828361224, 4);
		RegistryEntry102 = new Identifier(1057359195, 10);
		RegistryEntry109 = new Identifier(1578075911, 3);
		RegistryEntry165 = new Identifier(302174184, 3);
		RegistryEntry129 = new Identifier(-449523092, 3);
		RegistryEntry111 = new Identifier(1062056136, 3);
		RegistryEntry023 = new Identifier(-2071564945, 5);
		RegistryEntry119 = new Identifier(-1701072250, 10);
		RegistryEntry115 = new Identifier(808338614, 12);
		RegistryEntry200 = new Identifier(1384242531, 3);
		RegistryEntry157 = new Identifier(695079414, 3);
		RegistryEntry161 = new Identifier(671631629, 3);
		RegistryEntry009 = new Identifier(-686194009, 3);
		RegistryEntry202 = new Identifier(-1401546710, 3);
		RegistryEntry096 = new Identifier(-461033954, 3);
		RegistryEntry193 = new Identifier(2081727494, 3);
		RegistryEntry116 = new Identifier(-249219351, 3);
		RegistryEntry088 = new Identifier(-561932951, 3);
		RegistryEntry176 = new Identifier(-734059298, 10);
		RegistryEntry171 = new Identifier(306993028, 10);
		RegistryEntry033 = new Identifier(-343018679, 3);
		RegistryEntry180 = new Identifier(1073041828, 3);
		RegistryEntry178 = new Identifier(1560200722, 10);
		RegistryEntry149 = new Identifier(605167015, 3);
		RegistryEntry153 = new Identifier(-404003235, 3);
		RegistryEntry145 = new Identifier(-1033043386, 3);
		RegistryEntry061 = new Identifier(-128175122, 11);
		RegistryEntry177 = new Identifier(1739829552, 3);
		RegistryEntry036 = new Identifier(-1559622022, 3);
		RegistryEntry087 = new Identifier(471886878, 3);
		RegistryEntry002 = new Identifier(753572312, 3);
		RegistryEntry158 = new Identifier(1749861534, 3);
		RegistryEntry112 = new Identifier(-642165482, 3);
		RegistryEntry156 = new Identifier(-315905090, 3);
		RegistryEntry038 = new Identifier(549453837, 3);
		RegistryEntry079 = new Identifier(-88824369, 3);
		RegistryEntry194 = new Identifier(-309280750, 3);
		RegistryEntry139 = new Identifier(-1845088308, 11);
		RegistryEntry062 = new Identifier(400027026, 3);
		RegistryEntry203 = new Identifier(-1869262773, 3);
		RegistryEntry124 = new Identifier(-314383689, 10);
		RegistryEntry007 = new Identifier(-380792365, 3);
		// One of six entries whose second argument is 0; the others are on the lines for entries
		// 081, 026, 074, 146 and 174.
		RegistryEntry055 = new Identifier(1203596202, 0);
		RegistryEntry081 = new Identifier(-1093180439, 0);
		RegistryEntry188 = new Identifier(-1779131545, 3);
		RegistryEntry026 = new Identifier(-845649953, 0);
		RegistryEntry043 = new Identifier(1394976827, 10);
		RegistryEntry010 = new Identifier(-1330130986, 3);
		RegistryEntry210 = new Identifier(-630389586, 3);
		RegistryEntry019 = new Identifier(-1726479447, 3);
		RegistryEntry046 = new Identifier(1364611405, 3);
		RegistryEntry082 = new Identifier(-1346278322, 3);
		RegistryEntry071 = new Identifier(1981062892, 3);
		RegistryEntry034 = new Identifier(-508103815, 3);
		RegistryEntry148 = new Identifier(522333582, 3);
		RegistryEntry152 = new Identifier(-1557866689, 3);
		RegistryEntry192 = new Identifier(-31216185, 3);
		RegistryEntry147 = new Identifier(-351354206, 3);
		RegistryEntry175 = new Identifier(-281806302, 3);
		RegistryEntry207 = new Identifier(1233604146, 3);
		RegistryEntry008 = new Identifier(874330420, 2);
		RegistryEntry168 = new Identifier(-336199004, 3);
		RegistryEntry016 = new Identifier(1183939268, 3);
		RegistryEntry004 = new Identifier(-684350088, 3);
		RegistryEntry040 = new Identifier(987414446, 10);
		RegistryEntry181 = new Identifier(961798102, 10);
		RegistryEntry184 = new Identifier(-955790728, 5);
		RegistryEntry113 = new Identifier(-1493480565, 3);
		RegistryEntry042 = new Identifier(1761577526, 3);
		RegistryEntry057 = new Identifier(1396378682, 3);
		RegistryEntry092 = new Identifier(-1000348241, 3);
		RegistryEntry114 = new Identifier(-1930455895, 10);
		RegistryEntry133 = new Identifier(1650308587, 3);
		RegistryEntry076 = new Identifier(-1674686974, 3);
		RegistryEntry138 = new Identifier(-1479050980, 10);
		RegistryEntry189 = new Identifier(-1143189683, 3);
		RegistryEntry170 = new Identifier(1851565083, 10);
		RegistryEntry035 = new Identifier(-274031896, 3);
		RegistryEntry015 = new Identifier(-300498610, 4);
		RegistryEntry117 = new Identifier(-883763233, 3);
		RegistryEntry083 = new Identifier(968928956, 3);
		RegistryEntry137 = new Identifier(931974241, 3);
		RegistryEntry090 = new Identifier(1767945001, 10);
		RegistryEntry121 = new Identifier(-726999373, 3);
		RegistryEntry120 = new Identifier(1837152116, 3);
		RegistryEntry187 = new Identifier(1244117893, 6);
		RegistryEntry126 = new Identifier(2060295103, 1);
		RegistryEntry005 = new Identifier(-640208045, 3);
		RegistryEntry134 = new Identifier(802132477, 3);
		RegistryEntry160 = new Identifier(-1535104782, 3);
		RegistryEntry059 = new Identifier(-893089909, 11);
		RegistryEntry195 = new Identifier(1648727472, 5);
		RegistryEntry048 = new Identifier(206440802, 3);
		RegistryEntry003 = new Identifier(779854573, 3);
		RegistryEntry140 = new Identifier(-560048973, 10);
		RegistryEntry135 = new Identifier(-355906027, 3);
		RegistryEntry065 = new Identifier(2136393774, 3);
		RegistryEntry095 = new Identifier(-2008050216, 3);
		RegistryEntry037 = new Identifier(-1917267919, 11);
		RegistryEntry067 = new Identifier(1345291929, 3);
		RegistryEntry072 = new Identifier(160524812, 3);
		RegistryEntry020 = new Identifier(1286870848, 3);
		RegistryEntry197 = new Identifier(749902697, 3);
		RegistryEntry173 = new Identifier(-1816057704, 3);
		RegistryEntry093 = new Identifier(858651363, 3);
		RegistryEntry206 = new Identifier(-1338108183, 3);
		RegistryEntry196 = new Identifier(1394094417, 10);
		RegistryEntry110 = new Identifier(1190522441, 3);
		RegistryEntry022 = new Identifier(-2120654649, 3);
		RegistryEntry131 = new Identifier(-1535797844, 3);
		RegistryEntry077 = new Identifier(1618051006, 5);
		RegistryEntry166 = new Identifier(-1051519548, 3);
		RegistryEntry073 = new Identifier(2060440936, 3);
		RegistryEntry075 = new Identifier(-611427784, 3);
		RegistryEntry070 = new Identifier(-622422169, 5);
		RegistryEntry074 = new Identifier(30024856, 0);
		RegistryEntry143 = new Identifier(274578286, 3);
		RegistryEntry162 = new Identifier(-2027845092, 3);
		RegistryEntry056 = new Identifier(-228206247, 3);
		RegistryEntry118 = new Identifier(1332950693, 5);
		RegistryEntry001 = new Identifier(-840014298, 5);
		RegistryEntry204 = new Identifier(-2087276635, 3);
		RegistryEntry089 = new Identifier(1828289287, 3);
		RegistryEntry085 = new Identifier(752087363, 3);
		RegistryEntry099 = new Identifier(1822802997, 3);
		RegistryEntry100 = new Identifier(-378537982, 10);
		RegistryEntry201 = new Identifier(-2044845450, 5);
		RegistryEntry013 = new Identifier(462609945, 3);
		RegistryEntry146 = new Identifier(1441279145, 0);
		RegistryEntry054 = new Identifier(1221159030, 10);
		RegistryEntry064 = new Identifier(-732957490, 5);
		RegistryEntry198 = new Identifier(415798083, 3);
		RegistryEntry141 = new Identifier(1884050259, 3);
		RegistryEntry154 = new Identifier(200080716, 3);
		RegistryEntry105 = new Identifier(927343782, 5);
		RegistryEntry051 = new Identifier(-1483070619, 10);
		RegistryEntry150 = new Identifier(-91252169, 3);
		RegistryEntry199 = new Identifier(1040791556, 10);
		RegistryEntry024 = new Identifier(-1572779268, 3);
		RegistryEntry104 = new Identifier(567663445, 11);
		RegistryEntry031 = new Identifier(1663365104, 10);
		RegistryEntry050 = new Identifier(-1118892201, 3);
		RegistryEntry084 = new Identifier(-1035640736, 5);
		RegistryEntry086 = new Identifier(1885941692, 3);
		RegistryEntry049 = new Identifier(2112315992, 3);
		RegistryEntry155 = new Identifier(2114473724, 3);
		RegistryEntry182 = new Identifier(80972496, 3);
		RegistryEntry127 = new Identifier(-2045316435, 3);
		RegistryEntry213 = new Identifier(-193612275, 3);
		RegistryEntry017 = new Identifier(-685160738, 3);
		RegistryEntry122 = new Identifier(484877479, 3);
		RegistryEntry209 = new Identifier(-707805397, 3);
		RegistryEntry014 = new Identifier(635499216, 10);
		RegistryEntry060 = new Identifier(-1489598653, 11);
		RegistryEntry021 = new Identifier(-709475473, 10);
		RegistryEntry167 = new Identifier(1386646800, 3);
		RegistryEntry208 = new Identifier(554174299, 10);
		RegistryEntry205 = new Identifier(579363565, 3);
		RegistryEntry190 = new Identifier(-354468264, 3);
		RegistryEntry078 = new Identifier(-98719047, 10);
		RegistryEntry174 = new Identifier(-1347661493, 0);
		RegistryEntry094 = new Identifier(-1927181419, 3);
		RegistryEntry012 = new Identifier(2137311796, 3);
		RegistryEntry128 = new Identifier(-1949723821, 3);
		RegistryEntry045 = new Identifier(1893026283, 3);
		RegistryEntry066 = new Identifier(18260867, 3);
		RegistryEntry025 = new Identifier(-1543775677, 10);
		RegistryEntry030 = new Identifier(-215265446, 3);
		RegistryEntry047 = new Identifier(-1200353123, 3);
		RegistryEntry132 = new Identifier(-416920297, 3);
		RegistryEntry185 = new Identifier(1540313341, 3);
		RegistryEntry080 = new Identifier(-1517666090, 3);
		RegistryEntry151 = new Identifier(1059599360, 10);
		RegistryEntry172 = new Identifier(939853597, 3);
		RegistryEntry108 = new Identifier(25114580, 10);
		// After this last assignment every entry is set and sortedEntries is still null, so the
		// first GetSortedEntries call on a new instance always builds the array.
		RegistryEntry018 = new Identifier(-1809925597, 12);
	}

	/// <summary>
	/// Returns a new enumeration on each call over this instance's public Identifier fields, in
	/// declaration order.
	/// </summary>
	public IEnumerable<Identifier> EnumerateEntries()
	{
		return EnumerateValues();
	}

	public bool IsOrdered()
	{
		return isOrdered;
	}

	/// <summary>
	/// Only sets the flag; it does not reorder or rebuild anything.
	/// </summary>
	public void SetIsOrdered(bool value)
	{
		isOrdered = value;
	}

	/// <summary>
	/// Double-checked lazy build. The unlocked null test lets later calls return at once, and the
	/// lock lets only one thread build. The second null test stops a thread that was waiting on the
	/// lock from building the array again.
	/// </summary>
	public Identifier[] GetSortedEntries()
	{
		if (sortedEntries == null)
		{
			lock (this)
			{
				if (sortedEntries == null)
				{
					// A starting capacity of 256 means the list never has to grow while
					// collecting, as long as the enumerator yields no more than 256 entries.
					List<Identifier> entries = new List<Identifier>(256);
					foreach (Identifier entry in EnumerateEntries())
					{
						entries.Add(entry);
					}
					// The Comparison delegate is made from ComparerCache.Instance.Compare on first
					// use and kept in the static SortComparison, so every FieldSnapshot reuses it.
					// The instance lock does not cover that static field, so two snapshots sorting
					// at the same moment may each create a delegate, but both wrap the same
					// Instance. List.Sort is not stable, so entries that compare equal can end up
					// in any order.
					entries.Sort(ComparerCache.SortComparison ?? (ComparerCache.SortComparison = new Comparison<Identifier>(ComparerCache.Instance.Compare)));
					// Assigned only after sorting has finished, so the field never holds a partly
					// sorted list.
					sortedEntries = entries.ToArray();
				}
			}
		}
		// Callers receive the shared cached array itself, not a copy, so writing into it changes
		// what every later call on this instance returns.
		return sortedEntries;
	}

	[Serializable]
	private sealed partial class ComparerCache
	{
		/// <summary>
		/// Starts null and is filled the first time any FieldSnapshot sorts. After that, every
		/// later sort on any instance uses the delegate stored here.
		/// </summary>
		public static Comparison<Identifier> SortComparison;
		/// <summary>
		/// The single shared instance whose Compare method sets the sort order; it is created when
		/// ComparerCache is first used.
		/// </summary>
		public static readonly ComparerCache Instance = new ComparerCache();

		public ComparerCache()
		{
		}
	}
}
