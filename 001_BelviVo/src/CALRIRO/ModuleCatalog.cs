/*
 * Holds a fixed, lazily built table of article numbers and display names and answers lookups
 * against it. It also decides whether an account may use an article and reshapes an account's
 * license list. Several lookups go through ArticleMatches, so an exact hit counts as a match, and
 * so does a prefix relation in either direction between strings of six or more characters;
 * List.Find then returns the earliest such entry. GetModuleUsage combines IsFreeArticle, the
 * account's own Modules list and a version check into one status, which IsClientModuleAllowed
 * reuses. MergeModules and SplitBundles edit a caller's list in place, while FindVersionModule and
 * GetRecommendedModules read the account's list and the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LanraVia;
using LanraVia.Navi.Profiles;
using LanraVia.Diagnose;
using LanraVia.Search;
using Strings = LanraVia.Localization.AppResources;
using ShopStatus = QvxUserShared.User.ShopStatus;
using ModuleUsageAllowed = QvxUserShared.User.ModuleUsageAllowed;

namespace CALRIRO {
	/// <summary>
	/// Has only static members; its state is the two static lists below, shared by every caller.
	/// </summary>
	internal class ModuleCatalog {

		/// <summary>
		/// Returns the first substring of text that matches the pattern from swa.Ko63(5100), or an
		/// empty string when nothing matches. The object is cast to String, so a non-string
		/// argument throws InvalidCastException and a null one makes Regex.Match throw
		/// ArgumentNullException.
		/// </summary>
		public static String ExtractArticleNo(object text) { return Regex.Match((String)text, swa.Ko63(5100)).Value; }

		/// <summary>
		/// IsFreeArticle accepts these by exact equality. The first of them also appears in the
		/// table below and in GetIncludedArticles, so it is both free and resolvable to a name.
		/// </summary>
		private static List<String> FreeArticles = new List<String>() { swa.Ko63(5168), swa.Ko63(30250) };
		/// <summary>
		/// Backing field for Catalog; it stays null until the first read and then keeps the same
		/// list for the rest of the process.
		/// </summary>
		private static List<Xs> catalog;
		private static List<Xs> Catalog {
			get {
				// Built on first access only. The kind number given to CreateEntry groups the
				// entries: IsModuleArticle accepts only kind 1, while GetModuleName and FindModule
				// accept any kind. Order matters because lookups use List.Find. The article from
				// swa.Ko63(8084) appears first with kind 0 and later with kind 1, so a name lookup
				// reaches the kind 0 entry first. Names built with Strings.TextSubscription are
				// concatenated once, so they keep the localized text current at that first access.
				if (catalog == null) {
					catalog = new List<Xs>() {
						CreateEntry(0, swa.Ko63(4970), swa.Ko63(5472)),
						CreateEntry(0, swa.Ko63(5520), swa.Ko63(5536)),
						CreateEntry(0, swa.Ko63(5630), swa.Ko63(5646)),
						CreateEntry(0, swa.Ko63(5714), swa.Ko63(5730)),
						CreateEntry(0, swa.Ko63(5764), swa.Ko63(5780)),
						CreateEntry(0, swa.Ko63(5842), swa.Ko63(5858)),
						CreateEntry(0, swa.Ko63(5922), swa.Ko63(5938)),
						CreateEntry(0, swa.Ko63(5980), swa.Ko63(5996)),
						CreateEntry(0, swa.Ko63(6052), swa.Ko63(6068)),
						CreateEntry(0, swa.Ko63(6122), swa.Ko63(6138)),
						CreateEntry(0, swa.Ko63(6188), swa.Ko63(6204)),
						CreateEntry(0, swa.Ko63(6262), swa.Ko63(6278)),
						CreateEntry(0, swa.Ko63(6314), swa.Ko63(6330)),
						CreateEntry(0, swa.Ko63(6380), swa.Ko63(6396)),
						CreateEntry(0, swa.Ko63(6444), swa.Ko63(6460)),
						CreateEntry(0, swa.Ko63(6504), swa.Ko63(6520)),
						CreateEntry(0, swa.Ko63(6572), swa.Ko63(6588)),
						CreateEntry(0, swa.Ko63(6636), swa.Ko63(6652)),
						CreateEntry(0, swa.Ko63(6698), swa.Ko63(6714)),
						CreateEntry(0, swa.Ko63(6754), swa.Ko63(6770)),
						CreateEntry(0, swa.Ko63(6810), swa.Ko63(6826)),
						CreateEntry(0, swa.Ko63(6866), swa.Ko63(6882)),
						CreateEntry(0, swa.Ko63(6932), swa.Ko63(6948)),
						CreateEntry(0, swa.Ko63(6994), swa.Ko63(7010)),
						CreateEntry(0, swa.Ko63(7074), swa.Ko63(7090)),
						CreateEntry(0, swa.Ko63(7144), swa.Ko63(7160)),
						CreateEntry(0, swa.Ko63(7192), swa.Ko63(7208)),
						CreateEntry(0, swa.Ko63(7246), swa.Ko63(7262)),
						CreateEntry(0, swa.Ko63(7304), swa.Ko63(7320)),
						CreateEntry(0, swa.Ko63(7368), swa.Ko63(7384)),
						CreateEntry(0, swa.Ko63(7434), swa.Ko63(7450)),
						CreateEntry(0, swa.Ko63(7486), swa.Ko63(7502)),
						CreateEntry(0, swa.Ko63(5328), swa.Ko63(7558)),
						CreateEntry(0, swa.Ko63(5344), swa.Ko63(7606)),
						CreateEntry(0, swa.Ko63(7654), swa.Ko63(7670)),
						CreateEntry(0, swa.Ko63(7712), swa.Ko63(7728)),
						CreateEntry(0, swa.Ko63(7770), swa.Ko63(7786)),
						CreateEntry(0, swa.Ko63(7866), swa.Ko63(7882)),
						CreateEntry(0, swa.Ko63(7926), swa.Ko63(7942)),
						CreateEntry(0, swa.Ko63(7986), swa.Ko63(8002)),
						CreateEntry(0, swa.Ko63(8084), swa.Ko63(8100)),
						CreateEntry(0, swa.Ko63(8150), swa.Ko63(8166)),
						CreateEntry(0, swa.Ko63(8220), swa.Ko63(8236)),
						CreateEntry(0, swa.Ko63(8274), swa.Ko63(8290)),
						CreateEntry(0, swa.Ko63(8344), swa.Ko63(8360)),
						CreateEntry(0, swa.Ko63(8394), swa.Ko63(8410)),
						CreateEntry(0, swa.Ko63(8464), swa.Ko63(8480)),
						CreateEntry(1, swa.Ko63(5084), swa.Ko63(8578)),
						CreateEntry(1, swa.Ko63(8608), swa.Ko63(8624)),
						CreateEntry(1, swa.Ko63(8694), swa.Ko63(8710)),
						CreateEntry(1, swa.Ko63(8830), swa.Ko63(8846)),
						CreateEntry(1, swa.Ko63(8894), swa.Ko63(8910)),
						CreateEntry(1, swa.Ko63(8954), swa.Ko63(8970)),
						CreateEntry(1, swa.Ko63(9014), swa.Ko63(9030)),
						CreateEntry(1, swa.Ko63(9088), swa.Ko63(9104)),
						CreateEntry(1, swa.Ko63(9162), swa.Ko63(9178)),
						CreateEntry(1, swa.Ko63(9252), swa.Ko63(9268)),
						CreateEntry(1, swa.Ko63(9342), swa.Ko63(9358)),
						CreateEntry(1, swa.Ko63(9412), swa.Ko63(9428)),
						CreateEntry(1, swa.Ko63(9498), swa.Ko63(9514)),
						CreateEntry(1, swa.Ko63(9568), swa.Ko63(9584)),
						CreateEntry(1, swa.Ko63(9654), swa.Ko63(9670)),
						CreateEntry(1, swa.Ko63(9724), swa.Ko63(9740)),
						CreateEntry(1, swa.Ko63(9814), swa.Ko63(9830)),
						CreateEntry(1, swa.Ko63(9884), swa.Ko63(9900)),
						CreateEntry(1, swa.Ko63(9974), swa.Ko63(9990)),
						CreateEntry(1, swa.Ko63(10026), swa.Ko63(10042)),
						CreateEntry(1, swa.Ko63(10078), swa.Ko63(10094)),
						CreateEntry(1, swa.Ko63(10126), swa.Ko63(10142)),
						CreateEntry(1, swa.Ko63(10174), swa.Ko63(10190)),
						CreateEntry(1, swa.Ko63(10240), swa.Ko63(10256)),
						CreateEntry(1, swa.Ko63(10306), swa.Ko63(10322)),
						CreateEntry(1, swa.Ko63(10368), swa.Ko63(10384)),
						CreateEntry(1, swa.Ko63(10430), swa.Ko63(10446)),
						CreateEntry(1, swa.Ko63(10486), swa.Ko63(10502)),
						CreateEntry(1, swa.Ko63(10542), swa.Ko63(10558)),
						CreateEntry(1, swa.Ko63(10594), swa.Ko63(10610)),
						CreateEntry(1, swa.Ko63(10646), swa.Ko63(10662)),
						CreateEntry(1, swa.Ko63(10716), swa.Ko63(10732)),
						CreateEntry(1, swa.Ko63(10786), swa.Ko63(10802)),
						CreateEntry(1, swa.Ko63(10852), swa.Ko63(10868)),
						CreateEntry(1, swa.Ko63(10918), swa.Ko63(10934)),
						CreateEntry(1, swa.Ko63(11004), swa.Ko63(11020)),
						CreateEntry(1, swa.Ko63(11090), swa.Ko63(11106)),
						CreateEntry(1, swa.Ko63(11172), swa.Ko63(11188)),
						CreateEntry(1, swa.Ko63(11254), swa.Ko63(11270)),
						CreateEntry(1, swa.Ko63(11340), swa.Ko63(11356)),
						CreateEntry(1, swa.Ko63(11426), swa.Ko63(11442)),
						CreateEntry(1, swa.Ko63(11508), swa.Ko63(11524)),
						CreateEntry(1, swa.Ko63(11590), swa.Ko63(11606)),
						CreateEntry(1, swa.Ko63(11664), swa.Ko63(11680)),
						CreateEntry(1, swa.Ko63(11738), swa.Ko63(11754)),
						CreateEntry(1, swa.Ko63(11808), swa.Ko63(11824)),
						CreateEntry(1, swa.Ko63(11878), swa.Ko63(11894)),
						CreateEntry(1, swa.Ko63(11934), swa.Ko63(11950)),
						CreateEntry(1, swa.Ko63(5168), swa.Ko63(11988)),
						CreateEntry(1, swa.Ko63(12070), swa.Ko63(12086)),
						CreateEntry(1, swa.Ko63(12152), swa.Ko63(12168)),
						CreateEntry(1, swa.Ko63(12252), swa.Ko63(12268)),
						CreateEntry(1, swa.Ko63(12352), swa.Ko63(12368)),
						CreateEntry(1, swa.Ko63(12452), swa.Ko63(12468)),
						CreateEntry(1, swa.Ko63(12552), swa.Ko63(12568)),
						CreateEntry(1, swa.Ko63(12704), swa.Ko63(12720)),
						CreateEntry(1, swa.Ko63(12752), swa.Ko63(12768)),
						CreateEntry(1, swa.Ko63(12804), swa.Ko63(12820)),
						CreateEntry(1, swa.Ko63(12956), swa.Ko63(12972)),
						CreateEntry(1, swa.Ko63(13018), swa.Ko63(13034)),
						CreateEntry(1, swa.Ko63(13110), swa.Ko63(13126)),
						CreateEntry(1, swa.Ko63(13200), swa.Ko63(13216)),
						CreateEntry(1, swa.Ko63(13312), swa.Ko63(13328)),
						CreateEntry(1, swa.Ko63(13404), swa.Ko63(13420)),
						CreateEntry(1, swa.Ko63(13520), swa.Ko63(13536)),
						CreateEntry(1, swa.Ko63(5152), swa.Ko63(13618)),
						CreateEntry(1, swa.Ko63(13692), swa.Ko63(13708)),
						CreateEntry(1, swa.Ko63(13770), swa.Ko63(13786)),
						CreateEntry(1, swa.Ko63(13846), swa.Ko63(13862)),
						CreateEntry(1, swa.Ko63(13908), swa.Ko63(13924)),
						CreateEntry(1, swa.Ko63(14004), swa.Ko63(14020)),
						CreateEntry(1, swa.Ko63(14064), swa.Ko63(14080)),
						CreateEntry(1, swa.Ko63(14186), swa.Ko63(14202)),
						CreateEntry(1, swa.Ko63(14264), swa.Ko63(14280)),
						CreateEntry(1, swa.Ko63(14350), swa.Ko63(14366)),
						CreateEntry(1, swa.Ko63(14420), swa.Ko63(14436)),
						CreateEntry(1, swa.Ko63(14484), swa.Ko63(14500)),
						CreateEntry(1, swa.Ko63(14562), swa.Ko63(14578)),
						CreateEntry(1, swa.Ko63(14632), swa.Ko63(14648)),
						CreateEntry(1, swa.Ko63(14690), swa.Ko63(14706)),
						CreateEntry(1, swa.Ko63(14782), swa.Ko63(14798)),
						CreateEntry(1, swa.Ko63(14874), swa.Ko63(14890)),
						CreateEntry(1, swa.Ko63(14964), swa.Ko63(14980)),
						CreateEntry(1, swa.Ko63(15054), swa.Ko63(15070)),
						CreateEntry(1, swa.Ko63(15140), swa.Ko63(15156)),
						CreateEntry(1, swa.Ko63(15278), swa.Ko63(15294)),
						CreateEntry(1, swa.Ko63(15360), swa.Ko63(15376)),
						CreateEntry(1, swa.Ko63(15462), swa.Ko63(15478)),
						CreateEntry(1, swa.Ko63(15566), swa.Ko63(15582)),
						CreateEntry(1, swa.Ko63(15648), swa.Ko63(15664)),
						CreateEntry(1, swa.Ko63(15730), swa.Ko63(15746)),
						CreateEntry(1, swa.Ko63(15832), swa.Ko63(15848)),
						CreateEntry(1, swa.Ko63(15934), swa.Ko63(15950)),
						CreateEntry(1, swa.Ko63(16018), swa.Ko63(16034)),
						CreateEntry(1, swa.Ko63(16110), swa.Ko63(16126)),
						CreateEntry(1, swa.Ko63(16232), swa.Ko63(16248)),
						CreateEntry(1, swa.Ko63(16354), swa.Ko63(16370)),
						CreateEntry(1, swa.Ko63(16470), swa.Ko63(16486)),
						CreateEntry(1, swa.Ko63(16556), swa.Ko63(16572)),
						CreateEntry(1, swa.Ko63(16640), swa.Ko63(16656)),
						CreateEntry(1, swa.Ko63(16722), swa.Ko63(16738)),
						CreateEntry(1, swa.Ko63(16814), swa.Ko63(16830)),
						CreateEntry(1, swa.Ko63(16928), swa.Ko63(16944)),
						CreateEntry(1, swa.Ko63(17020), swa.Ko63(17036)),
						CreateEntry(1, swa.Ko63(17106), swa.Ko63(17122)),
						CreateEntry(1, swa.Ko63(17190), swa.Ko63(17206)),
						CreateEntry(1, swa.Ko63(17258), swa.Ko63(17274)),
						CreateEntry(1, swa.Ko63(17330), swa.Ko63(17346)),
						CreateEntry(1, swa.Ko63(17400), swa.Ko63(17416)),
						CreateEntry(1, swa.Ko63(17464), swa.Ko63(17480)),
						CreateEntry(1, swa.Ko63(17590), swa.Ko63(17606)),
						CreateEntry(1, swa.Ko63(17698), swa.Ko63(17714)),
						CreateEntry(1, swa.Ko63(17776), swa.Ko63(17792)),
						CreateEntry(1, swa.Ko63(5232), swa.Ko63(17848)),
						CreateEntry(1, swa.Ko63(5200), swa.Ko63(17918)),
						CreateEntry(1, swa.Ko63(5360), swa.Ko63(17988)),
						CreateEntry(1, swa.Ko63(5376), swa.Ko63(18066)),
						CreateEntry(1, swa.Ko63(5392), swa.Ko63(18142)),
						CreateEntry(1, swa.Ko63(18226), swa.Ko63(18242)),
						CreateEntry(1, swa.Ko63(18318), swa.Ko63(18334)),
						CreateEntry(1, swa.Ko63(18412), swa.Ko63(18428)),
						CreateEntry(1, swa.Ko63(18486), swa.Ko63(18502)),
						CreateEntry(1, swa.Ko63(18558), swa.Ko63(18574)),
						CreateEntry(1, swa.Ko63(18650), swa.Ko63(18666)),
						CreateEntry(1, swa.Ko63(18704), swa.Ko63(18720)),
						CreateEntry(1, swa.Ko63(18782), swa.Ko63(18798)),
						CreateEntry(1, swa.Ko63(18836), swa.Ko63(18852)),
						CreateEntry(1, swa.Ko63(18910), swa.Ko63(18926)),
						CreateEntry(1, swa.Ko63(18966), swa.Ko63(18982)),
						CreateEntry(1, swa.Ko63(19042), swa.Ko63(19058)),
						CreateEntry(1, swa.Ko63(19088), swa.Ko63(19104)),
						CreateEntry(1, swa.Ko63(5408), swa.Ko63(19152)),
						CreateEntry(1, swa.Ko63(5216), swa.Ko63(19206)),
						CreateEntry(1, swa.Ko63(5424), swa.Ko63(19244)),
						CreateEntry(1, swa.Ko63(5440), swa.Ko63(19290)),
						CreateEntry(1, swa.Ko63(5456), swa.Ko63(19334)),
						CreateEntry(1, swa.Ko63(19386), swa.Ko63(19402)),
						CreateEntry(1, swa.Ko63(19450), swa.Ko63(19466)),
						CreateEntry(1, swa.Ko63(19514), swa.Ko63(19530)),
						CreateEntry(1, swa.Ko63(19566), swa.Ko63(19582)),
						CreateEntry(1, swa.Ko63(19614), swa.Ko63(19630)),
						CreateEntry(1, swa.Ko63(19686), swa.Ko63(19702)),
						CreateEntry(1, swa.Ko63(19738), swa.Ko63(19754)),
						CreateEntry(1, swa.Ko63(19802), swa.Ko63(19818)),
						CreateEntry(1, swa.Ko63(19912), swa.Ko63(19928)),
						CreateEntry(1, swa.Ko63(19964), swa.Ko63(19980)),
						CreateEntry(1, swa.Ko63(20042), swa.Ko63(20058)),
						CreateEntry(1, swa.Ko63(20134), swa.Ko63(20150)),
						CreateEntry(1, swa.Ko63(20254), swa.Ko63(20270)),
						CreateEntry(1, swa.Ko63(20344), swa.Ko63(20360)),
						CreateEntry(1, swa.Ko63(20436), swa.Ko63(20452)),
						CreateEntry(1, swa.Ko63(20526), swa.Ko63(20542)),
						CreateEntry(1, swa.Ko63(20592), swa.Ko63(20608)),
						CreateEntry(1, swa.Ko63(20724), swa.Ko63(20740)),
						CreateEntry(1, swa.Ko63(20836), swa.Ko63(20852)),
						CreateEntry(1, swa.Ko63(20898), swa.Ko63(20914)),
						CreateEntry(1, swa.Ko63(21028), swa.Ko63(21044)),
						CreateEntry(1, swa.Ko63(21134), swa.Ko63(21150)),
						CreateEntry(1, swa.Ko63(21210), swa.Ko63(21226)),
						CreateEntry(1, swa.Ko63(21280), swa.Ko63(21296)),
						CreateEntry(1, swa.Ko63(21352), swa.Ko63(21368)),
						CreateEntry(1, swa.Ko63(21442), swa.Ko63(21458)),
						CreateEntry(1, swa.Ko63(21524), swa.Ko63(21540)),
						CreateEntry(1, swa.Ko63(21592), swa.Ko63(21608)),
						CreateEntry(1, swa.Ko63(21732), swa.Ko63(21748)),
						CreateEntry(1, swa.Ko63(21800), swa.Ko63(21816)),
						CreateEntry(1, swa.Ko63(21890), swa.Ko63(21906)),
						CreateEntry(1, swa.Ko63(21958), swa.Ko63(21974)),
						CreateEntry(1, swa.Ko63(22000), swa.Ko63(22016)),
						CreateEntry(1, swa.Ko63(22100), swa.Ko63(22116)),
						CreateEntry(1, swa.Ko63(22176), swa.Ko63(22192)),
						CreateEntry(1, swa.Ko63(22284), swa.Ko63(22300)),
						CreateEntry(1, swa.Ko63(22402), swa.Ko63(22418)),
						CreateEntry(1, swa.Ko63(22488), swa.Ko63(22504)),
						CreateEntry(1, swa.Ko63(5248), swa.Ko63(22558)),
						CreateEntry(1, swa.Ko63(22618), swa.Ko63(22634)),
						CreateEntry(1, swa.Ko63(22742), swa.Ko63(22758)),
						CreateEntry(1, swa.Ko63(22844), swa.Ko63(22860)),
						CreateEntry(1, swa.Ko63(22914), swa.Ko63(22930)),
						CreateEntry(1, swa.Ko63(23012), swa.Ko63(23028)),
						CreateEntry(1, swa.Ko63(23106), swa.Ko63(23122)),
						CreateEntry(1, swa.Ko63(23176), swa.Ko63(23192)),
						CreateEntry(1, swa.Ko63(23248), swa.Ko63(23264)),
						CreateEntry(1, swa.Ko63(23346), swa.Ko63(23362)),
						CreateEntry(1, swa.Ko63(23418), swa.Ko63(23434)),
						CreateEntry(1, swa.Ko63(23494), swa.Ko63(23510)),
						CreateEntry(1, swa.Ko63(23594), swa.Ko63(23610)),
						CreateEntry(1, swa.Ko63(23702), swa.Ko63(23718)),
						CreateEntry(1, swa.Ko63(23764), swa.Ko63(23780)),
						CreateEntry(1, swa.Ko63(23854), swa.Ko63(23870)),
						CreateEntry(1, swa.Ko63(23918), swa.Ko63(23934)),
						CreateEntry(1, swa.Ko63(24000), swa.Ko63(24016)),
						CreateEntry(1, swa.Ko63(24080), swa.Ko63(24096)),
						CreateEntry(1, swa.Ko63(24182), swa.Ko63(24198)),
						CreateEntry(1, swa.Ko63(24278), swa.Ko63(24294)),
						CreateEntry(1, swa.Ko63(24356), swa.Ko63(24372)),
						CreateEntry(1, swa.Ko63(24416), swa.Ko63(24432)),
						CreateEntry(1, swa.Ko63(24484), swa.Ko63(24500)),
						CreateEntry(1, swa.Ko63(24546), swa.Ko63(24562)),
						CreateEntry(1, swa.Ko63(24650), swa.Ko63(24666)),
						CreateEntry(1, swa.Ko63(24720), swa.Ko63(24736)),
						CreateEntry(1, swa.Ko63(24790), swa.Ko63(24806)),
						CreateEntry(1, swa.Ko63(24868), swa.Ko63(24884)),
						CreateEntry(1, swa.Ko63(24950), swa.Ko63(24966)),
						CreateEntry(1, swa.Ko63(25052), swa.Ko63(25068)),
						CreateEntry(1, swa.Ko63(25126), swa.Ko63(25142)),
						CreateEntry(1, swa.Ko63(25208), swa.Ko63(25224)),
						CreateEntry(1, swa.Ko63(5296), swa.Ko63(25286)),
						CreateEntry(1, swa.Ko63(25344), swa.Ko63(25360)),
						CreateEntry(1, swa.Ko63(25404), swa.Ko63(25420)),
						CreateEntry(1, swa.Ko63(25466), swa.Ko63(25482)),
						CreateEntry(1, swa.Ko63(25542), swa.Ko63(25558)),
						CreateEntry(1, swa.Ko63(25620), swa.Ko63(25636)),
						CreateEntry(1, swa.Ko63(25708), swa.Ko63(25724)),
						CreateEntry(1, swa.Ko63(25796), swa.Ko63(25812)),
						CreateEntry(1, swa.Ko63(25876), swa.Ko63(25892)),
						CreateEntry(1, swa.Ko63(25934), swa.Ko63(25950)),
						CreateEntry(1, swa.Ko63(26034), swa.Ko63(26050)),
						CreateEntry(1, swa.Ko63(26096), swa.Ko63(26112)),
						CreateEntry(1, swa.Ko63(26160), swa.Ko63(26176)),
						CreateEntry(1, swa.Ko63(26246), swa.Ko63(26262)),
						CreateEntry(1, swa.Ko63(26328), swa.Ko63(26344)),
						CreateEntry(1, swa.Ko63(26386), swa.Ko63(26402)),
						CreateEntry(1, swa.Ko63(26440), swa.Ko63(26456)),
						CreateEntry(1, swa.Ko63(26500), swa.Ko63(26516)),
						CreateEntry(1, swa.Ko63(26556), swa.Ko63(26572)),
						CreateEntry(1, swa.Ko63(26606), swa.Ko63(26622)),
						CreateEntry(1, swa.Ko63(5312), swa.Ko63(26660)),
						CreateEntry(1, swa.Ko63(26702), swa.Ko63(26718)),
						CreateEntry(1, swa.Ko63(5136), swa.Ko63(26758)),
						CreateEntry(1, swa.Ko63(5280), swa.Ko63(26800)),
						CreateEntry(1, swa.Ko63(4860), swa.Ko63(26844)),
						CreateEntry(1, swa.Ko63(4876), swa.Ko63(26758)),
						CreateEntry(1, swa.Ko63(4892), swa.Ko63(26800)),
						CreateEntry(1, swa.Ko63(4908), swa.Ko63(26880) + Strings.TextSubscription),
						CreateEntry(1, swa.Ko63(4924), swa.Ko63(26918) + Strings.TextSubscription),
						CreateEntry(1, swa.Ko63(26958), swa.Ko63(26974) + Strings.TextSubscription),
						CreateEntry(1, swa.Ko63(8084), swa.Ko63(27042)),
						CreateEntry(1, swa.Ko63(4954), swa.Ko63(27070)),
						CreateEntry(1, swa.Ko63(27124), swa.Ko63(27140)),
						CreateEntry(1, swa.Ko63(27178), swa.Ko63(27194)),
						CreateEntry(1, swa.Ko63(27266), swa.Ko63(27282)),
						CreateEntry(1, swa.Ko63(27352), swa.Ko63(27368)),
						CreateEntry(1, swa.Ko63(27438), swa.Ko63(27454)),
						CreateEntry(1, swa.Ko63(27518), swa.Ko63(27534)),
						CreateEntry(1, swa.Ko63(27616), swa.Ko63(27632)),
						CreateEntry(1, swa.Ko63(27696), swa.Ko63(27712)),
						CreateEntry(1, swa.Ko63(27772), swa.Ko63(27788)),
						CreateEntry(1, swa.Ko63(27830), swa.Ko63(27846)),
						CreateEntry(1, swa.Ko63(27888), swa.Ko63(27904)),
						CreateEntry(1, swa.Ko63(27958), swa.Ko63(27974)),
						CreateEntry(1, swa.Ko63(27998), swa.Ko63(28014)),
						CreateEntry(1, swa.Ko63(28076), swa.Ko63(28092)),
						CreateEntry(1, swa.Ko63(28142), swa.Ko63(28158)),
						CreateEntry(1, swa.Ko63(28192), swa.Ko63(28208)),
						CreateEntry(1, swa.Ko63(28226), swa.Ko63(28242)),
						CreateEntry(1, swa.Ko63(28262), swa.Ko63(28278)),
						CreateEntry(1, swa.Ko63(28292), swa.Ko63(28308)),
						CreateEntry(2, swa.Ko63(28332), swa.Ko63(28348)),
						CreateEntry(2, swa.Ko63(28406), swa.Ko63(28422)),
						CreateEntry(2, swa.Ko63(28478), swa.Ko63(28494)),
						CreateEntry(2, swa.Ko63(28550), swa.Ko63(28566)),
						CreateEntry(2, swa.Ko63(28616), swa.Ko63(28632)),
						CreateEntry(2, swa.Ko63(28704), swa.Ko63(28720)),
						CreateEntry(2, swa.Ko63(28770), swa.Ko63(28786)),
						CreateEntry(2, swa.Ko63(28832), swa.Ko63(28848)),
						CreateEntry(2, swa.Ko63(28910), swa.Ko63(28926)),
						CreateEntry(2, swa.Ko63(28986), swa.Ko63(29002)),
						CreateEntry(2, swa.Ko63(29062), swa.Ko63(29078)),
						CreateEntry(2, swa.Ko63(29132), swa.Ko63(29148)),
						CreateEntry(2, swa.Ko63(29250), swa.Ko63(29266)),
						CreateEntry(2, swa.Ko63(29320), swa.Ko63(29336)),
						CreateEntry(2, swa.Ko63(29386), swa.Ko63(29402)),
						CreateEntry(2, swa.Ko63(29510), swa.Ko63(29526)),
						CreateEntry(2, swa.Ko63(29646), swa.Ko63(29662)),
						CreateEntry(2, swa.Ko63(29720), swa.Ko63(29736)),
						CreateEntry(2, swa.Ko63(29840), swa.Ko63(29856)),
						CreateEntry(2, swa.Ko63(29904), swa.Ko63(29920)),
						CreateEntry(2, swa.Ko63(29978), swa.Ko63(29994))
					};
				}
				return catalog;
			}
		}
		/// <summary>
		/// Builds one table entry, with kind stored in aCw. Both objects are cast to string, so
		/// anything else throws InvalidCastException while the table is built. That aborts the
		/// first access before the assignment and leaves catalog null for the next attempt.
		/// </summary>
		private static Xs CreateEntry(int kind, object articleNo, object name) { Xs entry = new Xs(); entry.aCw = kind; entry.QvArticleNo = (string)articleNo; entry.Name = (string)name; return entry; }

		/// <summary>
		/// Resolves the name through ArticleMatches over the whole table, so a lookup can succeed
		/// on a prefix relation rather than on an exact number.
		/// </summary>
		internal static String GetModuleName(object articleNo) {
			String article = (String)articleNo;
			Xs module = Catalog.Find(m => ArticleMatches(article, m.QvArticleNo));
			// An unknown article yields an empty string, not null.
			if (module == null) {
				return "";
			}
			return module.Name;
		}

		/// <summary>
		/// True only when a matching entry also has kind 1. The kind test sits inside the Find
		/// predicate, so an earlier kind 0 match for the same article does not hide a later kind 1
		/// entry.
		/// </summary>
		internal static bool IsModuleArticle(object articleNo) {
			String article = (String)articleNo;
			return Catalog.Find(m => ArticleMatches(article, m.QvArticleNo) && m.aCw == 1) != null;
		}

		/// <summary>
		/// Maps a status text to ShopStatus by exact comparison with five fixed strings. Any other
		/// value, including null (the cast and the == comparisons accept null), gives
		/// ShopStatus.unknown. The Storno text from swa.Ko63(5052) is the same one SplitBundles
		/// uses to skip bundles in that state.
		/// </summary>
		public static ShopStatus ParseShopStatus(Object status) {
			String value = (String)status;
			if (value == swa.Ko63(4988)) {
				return ShopStatus.Ordered;
			}
			if (value == swa.Ko63(5026)) {
				return ShopStatus.Payed;
			}
			if (value == swa.Ko63(5052)) {
				return ShopStatus.Storno;
			}
			if (value == swa.Ko63(5006)) {
				return ShopStatus.Imported;
			}
			if (value == swa.Ko63(5068)) {
				return ShopStatus.Locked;
			}
			return ShopStatus.unknown;
		}

		/// <summary>
		/// Reports the first failing check in a fixed order, so reordering the checks changes which
		/// reason a caller sees when several apply. For example, a license for which both KCh() and
		/// fCg() return true reports ModuleNotActivated, never ModuleIsExpired.
		/// </summary>
		internal static ModuleUsageAllowed GetModuleUsage(Object articleNo, Object user, Object version) {
			String article = (String)articleNo;

			// Free articles return before user and version are cast or used, so those arguments
			// may be null in that case.
			if (IsFreeArticle(article)) {
				return ModuleUsageAllowed.Yes;
			}
			// Searches the account's own list, not the table, with the license's number as the
			// pattern, so licenses with an empty number never match. Only entries where xCS() is
			// true and qCH() is false are considered. The first such match decides the remaining
			// checks, even if a later entry would pass them.
			Xs module = ((bF2)user).Modules.Find(m => ArticleMatches(m.QvArticleNo, article) && m.xCS() && !m.qCH());
			if (module == null) {
				return ModuleUsageAllowed.NoLicenseForModuleFound;
			}
			if (module.KCh()) {
				return ModuleUsageAllowed.ModuleNotActivated;
			}
			if (module.fCg()) {
				return ModuleUsageAllowed.ModuleIsExpired;
			}
			if (!module.wCb()) {
				return ModuleUsageAllowed.ModuleNotReadyToUse;
			}
			// The version object is asked last, so DeniedByActualVersion appears only for a
			// license that passed every earlier check.
			if (!((KFk)version).LPo1(article)) {
				return ModuleUsageAllowed.DeniedByActualVersion;
			}
			return ModuleUsageAllowed.Yes;
		}
		/// <summary>
		/// Returns false for a null account or for any client id other than the four listed. For
		/// those ids it defers to GetModuleUsage for the article from swa.Ko63(5084) against the
		/// running application version, and only Yes counts as allowed.
		/// </summary>
		internal static bool IsClientModuleAllowed(Object user) {
			bF2 account = (bF2)user;
			if (account == null) {
				return false;
			}
			if (account.ClientId == 1 || account.ClientId == 7 || account.ClientId == 12 || account.ClientId == 269) {
				return GetModuleUsage(swa.Ko63(5084), account, BelviVo.QvxApp.ActualVersion) == ModuleUsageAllowed.Yes;
			}
			return false;
		}

		// Merges the given modules into the existing list, matched by serial
		internal static void MergeModules(List<Xs> modules, List<Xs> additions) {
			// A null additions list leaves modules unchanged.
			if (additions == null) {
				return;
			}
			// Entries are matched by Serial. A new serial is appended as the same object
			// reference, so a later addition with that serial in the same call overwrites four
			// fields on that appended object. Matched entries only get DownloadLink, DownloadInfo,
			// OrderStatus and MaxUsage replaced; every other field keeps its existing value.
			foreach (Xs addition in additions) {
				Xs existing = modules.Find(m => m.Serial == addition.Serial);
				if (existing == null) {
					modules.Add(addition);
					continue;
				}
				existing.DownloadLink = addition.DownloadLink;
				existing.DownloadInfo = addition.DownloadInfo;
				existing.OrderStatus = addition.OrderStatus;
				existing.MaxUsage = addition.MaxUsage;
			}
		}

		/// <summary>
		/// Picks one license from the account that matches a version article, preferring entries
		/// that pass wCb() over those that pass PCp(). A null Modules list returns null at once.
		/// </summary>
		internal static Xs FindVersionModule(object user) {
			bF2 account = (bF2)user;
			Xs result = null;
			if (account.Modules == null) {
				return result;
			}
			// Versions from XFu.DXd() are consulted only for verified accounts. A fresh uFS is
			// appended last in every case, so an unverified account is checked against that single
			// version.
			List<KFk> versions = new List<KFk>();
			if (account.Verified) {
				versions.AddRange(XFu.DXd());
			}
			versions.Add(new uFS());
			// The first pass stops at the first version in list order that has a wCb() match, so
			// XFu versions win over the uFS entry here.
			foreach (KFk version in versions) {
				Xs module = account.Modules.Find(m => m.wCb() && ArticleMatches(m.QvArticleNo, version.QvArticleNo));
				if (module != null) {
					result = module;
					break;
				}
			}
			if (result != null) {
				return result;
			}
			// The second pass does not break, so a later version overrides an earlier one. With
			// versions [v1, v2, uFS] and PCp() matches for v1 and uFS, the uFS match is returned.
			// A null result means no entry passed either test.
			foreach (KFk version in versions) {
				Xs module = account.Modules.Find(m => m.PCp() && ArticleMatches(m.QvArticleNo, version.QvArticleNo));
				if (module != null) {
					result = module;
				}
			}
			return result;
		}

		/// <summary>
		/// An empty or null pattern never matches, even against another empty string. Equal strings
		/// match at any length. Otherwise both strings need at least six characters and one must
		/// start with the other, as judged by StartsWithCaseInvariant. Example: "ABCDEF" against
		/// "ABCDEF-X" matches in either order, while "ABCDE" against "ABCDE-X" fails because the
		/// first is only five characters long.
		/// </summary>
		internal static bool ArticleMatches(Object pattern, Object articleNo) {
			String first = (String)pattern;
			String second = (String)articleNo;
			if (string.IsNullOrEmpty(first)) {
				return false;
			}
			if (first == second) {
				return true;
			}
			if (first.Length < 6 || second.Length < 6) {
				return false;
			}
			return first.StartsWithCaseInvariant(second) || second.StartsWithCaseInvariant(first);
		}

		/// <summary>
		/// Accepts exact members of FreeArticles, and also any number that begins with the prefix
		/// from swa.Ko63(5128), whether or not it appears in the table.
		/// </summary>
		internal static bool IsFreeArticle(Object articleNo) {
			if (FreeArticles.Contains((String)articleNo)) {
				return true;
			}
			return ((String)articleNo).StartsWith(swa.Ko63(5128));
		}

		/// <summary>
		/// Returns the articles bundled directly with the given one, by exact comparison. Lookups
		/// do not recurse: swa.Ko63(5264) yields swa.Ko63(5136) and swa.Ko63(5280), while
		/// swa.Ko63(5136) alone yields only swa.Ko63(5280). Each call builds a new list, and an
		/// unknown article gives an empty list, never null.
		/// </summary>
		public static List<String> GetIncludedArticles(Object articleNo) {
			String article = (String)articleNo;
			if (article == swa.Ko63(4908)) {
				return new List<String>() { swa.Ko63(4924) };
			}
			if (article == swa.Ko63(5136)) {
				return new List<String>() { swa.Ko63(5280) };
			}
			if (article == swa.Ko63(5152)) {
				return new List<String>() { swa.Ko63(5296) };
			}
			if (article == swa.Ko63(5168)) {
				return new List<String>() { swa.Ko63(5312) };
			}
			if (article == swa.Ko63(5184)) {
				return new List<String>() { swa.Ko63(5328), swa.Ko63(5344) };
			}
			// Four different articles share the same seven-item list.
			if (article == swa.Ko63(5200) || article == swa.Ko63(5216) || article == swa.Ko63(5232) || article == swa.Ko63(5248)) {
				return new List<String>() { swa.Ko63(5360), swa.Ko63(5376), swa.Ko63(5392), swa.Ko63(5408), swa.Ko63(5424), swa.Ko63(5440), swa.Ko63(5456) };
			}
			if (article == swa.Ko63(5264)) {
				return new List<String>() { swa.Ko63(5136), swa.Ko63(5280) };
			}
			return new List<String>();
		}

		/// <summary>
		/// Maps the two online search kinds to their table entries. Any other
		/// SearchParameter.eWhere value gives null, as does a lookup that finds no entry.
		/// </summary>
		internal static Xs FindSearchModule(SearchParameter.eWhere search) {
			if (search == SearchParameter.eWhere.OnlineAddress) {
				return FindModule(swa.Ko63(4908));
			}
			if (search == SearchParameter.eWhere.OnlinePoi) {
				return FindModule(swa.Ko63(4924));
			}
			return null;
		}

		/// <summary>
		/// Returns the first table entry related to the number through ArticleMatches, or null.
		/// Because prefixes count, a short number may resolve to an entry whose number merely
		/// starts with it, or the reverse.
		/// </summary>
		internal static Xs FindModule(Object articleNo) {
			String article = (String)articleNo;
			return Catalog.Find(m => ArticleMatches(article, m.QvArticleNo));
		}

		// Returns the modules recommended for the given routing profile
		internal static List<Xs> GetRecommendedModules(Object profile) {
			// Lists come in a fixed order, with the version entry first where present. In every
			// case except UseFerry, FindModule results go in unfiltered, so those lists can hold
			// null items. An engine without a case returns null rather than an empty list.
			Profile routing = (Profile)profile;
			Xs mapModule = FindModule(swa.Ko63(4970));
			Xs extraModule = FindModule(swa.Ko63(4954));
			String versionArticle = BelviVo.QvxApp.ActualVersion.QvArticleNo;
			switch (routing.Engine) {
				case OptionFlags.AdjustToCar: {
					// With MoreOptionFlags.NoSourceMap, the version and swa.Ko63(4908) entries are
					// dropped, leaving the same three items as the Geobase case.
					if (routing.HasOption(MoreOptionFlags.NoSourceMap)) {
						return new List<Xs>() {
							FindModule(swa.Ko63(4924)),
							mapModule,
							extraModule
						};
					}
					return new List<Xs>() { 
						FindModule(versionArticle),
						FindModule(swa.Ko63(4908)),
						FindModule(swa.Ko63(4924)),
						mapModule,
						extraModule
					};
				}
				case OptionFlags.Geobase: {
					return new List<Xs>() { 
						FindModule(swa.Ko63(4924)),
						mapModule,
						extraModule
					};
				}
				// Yields the same five items, in the same order, as AdjustToCar without
				// NoSourceMap.
				case OptionFlags.UseHighwayShip: {
					return new List<Xs>() {
						FindModule(versionArticle),
						FindModule(swa.Ko63(4908)),
						FindModule(swa.Ko63(4924)),
						mapModule,
						extraModule
					};
				}
				case OptionFlags.UseFerry: {
					// Names come from iLQ.HaH for the profile's RouterDb. Names without a table
					// entry are filtered out, so this case never contains null items.
					return iLQ.HaH(routing.RouterDb).Select(name => FindModule(name)).Where(module => module != null).ToList();
				}
				default: {
					return null;
				}
			}
		}

		/// <summary>
		/// Replaces bundle licenses in the caller's list with separate licenses for their parts. A
		/// bundle is any entry whose number contains one of three markers or starts with a fourth,
		/// unless its OrderStatus equals the Storno text that ParseShopStatus recognizes. The
		/// selection is copied with ToList first, so removing and adding items on modules during
		/// the loop does not disturb the enumeration.
		/// </summary>
		internal static void SplitBundles(ref List<Xs> modules) {
			List<Xs> bundles = modules.Where(m => (m.QvArticleNo.Contains(swa.Ko63(232178))
					|| m.QvArticleNo.Contains(swa.Ko63(232208))
					|| m.QvArticleNo.Contains(swa.Ko63(232238))
					|| m.QvArticleNo.StartsWithCaseInvariant(swa.Ko63(232268)))
				&& m.OrderStatus != swa.Ko63(5052)).ToList();
			foreach (Xs bundle in bundles) {
				try {
					// The number is split on '-' and its first two parts are looked up by exact
					// equality, not ArticleMatches. If either part is absent from the table, the
					// bundle stays in the list unchanged. A number without '-' makes parts[1]
					// throw, and the catch logs that.
					string[] parts = bundle.QvArticleNo.Split(new char[] { '-' });
					Xs baseModule = Catalog.Find(m => m.QvArticleNo == parts[0]);
					Xs addOnModule = Catalog.Find(m => m.QvArticleNo == parts[1]);
					if (baseModule == null || addOnModule == null) {
						continue;
					}
					// The bundle is removed before either replacement is known to apply, so when
					// neither condition below holds the bundle disappears and nothing is added.
					modules.Remove(bundle);
					// Only the base article from swa.Ko63(18704) gets its own license, copied from
					// the bundle by KCR(). Its serial is rewritten by replacing the bundle number
					// inside it: bundle "AAA-BBB" with serial "AAA-BBB-0001" gives "AAA-0001".
					if (baseModule.QvArticleNo == swa.Ko63(18704)) {
						Xs baseLicense = bundle.KCR();
						baseLicense.Name = baseModule.Name;
						baseLicense.QvArticleNo = baseModule.QvArticleNo;
						baseLicense.Serial = bundle.Serial.Replace(bundle.QvArticleNo, baseLicense.QvArticleNo);
						modules.Add(baseLicense);
					}
					// A separate license is created only for an add-on whose number starts with
					// the prefix from swa.Ko63(30070). It gets a fixed download link and info and
					// UsageDays of 365, and its serial is rewritten the same way, so
					// "AAA-BBB-0001" becomes "BBB-0001".
					if (addOnModule.QvArticleNo.StartsWithCaseInvariant(swa.Ko63(30070))) {
						Xs addOnLicense = bundle.KCR();
						addOnLicense.Name = addOnModule.Name;
						addOnLicense.QvArticleNo = addOnModule.QvArticleNo;
						addOnLicense.DownloadLink = swa.Ko63(30082);
						addOnLicense.DownloadInfo = swa.Ko63(30170);
						addOnLicense.UsageDays = 365;
						addOnLicense.Serial = bundle.Serial.Replace(bundle.QvArticleNo, addOnLicense.QvArticleNo);
						modules.Add(addOnLicense);
					}
				}
				catch (Exception ex) {
					// A failure on one bundle is logged through the diagnostics with the bundle
					// number and the exception message, and the loop goes on to the next bundle.
					// If the bundle was already removed before the failure, it stays removed.
					BelviVo.QvxApp.Diagnose.AddEvent(swa.Ko63(30208), EventType.Error, bundle.QvArticleNo + swa.Ko63(5046) + ex.Message, false);
				}
			}
		}
	}
}
