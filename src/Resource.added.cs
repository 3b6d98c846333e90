#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesigner("myDepartures.Resource", IsApplication=true)]

namespace myDepartures {
	
	
	public partial class Resource {
		
		public partial class Animation {
			
			// aapt resource value: 0x7f010000
			public const int animate_slide_down_enter = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int animate_slide_down_exit = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int animate_slide_up_enter = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int animate_slide_up_exit = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int enter_left_to_right = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int enter_right_to_left = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int exit_left_to_right = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int exit_right_to_left = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int fragment_enter = 2130771976;
			
			// aapt resource value: 0x7f010009
			public const int fragment_exit = 2130771977;
			
			// aapt resource value: 0x7f01000a
			public const int fragment_pop_enter = 2130771978;
			
			// aapt resource value: 0x7f01000b
			public const int fragment_pop_exit = 2130771979;
			
			// aapt resource value: 0x7f01000c
			public const int slide_in_left_fragment = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public const int slide_in_right_fragment = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public const int slide_out_left_fragment = 2130771982;
			
			// aapt resource value: 0x7f01000f
			public const int slide_out_right_fragment = 2130771983;
			
		}
		
		public partial class Attribute {
			
			// aapt resource value: 0x7f040000
			public const int cardview_light_background = 2130968576;
			
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f060000
			public const int black = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int blue = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int colorPrimary = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int color_blue_indicator = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int color_grey_indicator = 2131099652;
			
			// aapt resource value: 0x7f060005
			public const int darkgreen = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int gray = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int gray_transparent = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int green = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int light_blue_700 = 2131099657;
			
			// aapt resource value: 0x7f06000a
			public const int light_green_700 = 2131099658;
			
			// aapt resource value: 0x7f06000b
			public const int lightgreen = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int mdtp_darker_black = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public const int mdtp_less_dark_white = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int mdtp_normal_white = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int mdtp_red = 2131099663;
			
			// aapt resource value: 0x7f060010
			public const int orange = 2131099664;
			
			// aapt resource value: 0x7f060011
			public const int orange_700 = 2131099665;
			
			// aapt resource value: 0x7f060012
			public const int purple_200 = 2131099666;
			
			// aapt resource value: 0x7f060013
			public const int purple_500 = 2131099667;
			
			// aapt resource value: 0x7f060014
			public const int purple_700 = 2131099668;
			
			// aapt resource value: 0x7f060015
			public const int rectangle = 2131099669;
			
			// aapt resource value: 0x7f060016
			public const int red = 2131099670;
			
			// aapt resource value: 0x7f060017
			public const int red_A700 = 2131099671;
			
			// aapt resource value: 0x7f060018
			public const int teal_200 = 2131099672;
			
			// aapt resource value: 0x7f060019
			public const int teal_700 = 2131099673;
			
			// aapt resource value: 0x7f06001a
			public const int yellow = 2131099674;
			
			// aapt resource value: 0x7f06001b
			public const int yellow_700 = 2131099675;
			
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f070000
			public const int text_size_normal = 2131165184;
			
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f080000
			public const int baseline_directions_bus_black_18 = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int baseline_subway_black_18 = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int baseline_train_black_18 = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int baseline_tram_black_18 = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int baseline_warning_24 = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int bus_image = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int ic_bus_30dp = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int ic_subway_30dp = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int ic_train_30dp = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int ic_tram_30dp = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int icons8_bus_96 = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int icons8_subway_96 = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int icons8_train_64 = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int icons8_train_96 = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int metro_image = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int train_image = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int tram_image = 2131230736;
			
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f0a0000
			public const int Holder = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int Identifier = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int actionDelete = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int actionEdit = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int actionUpdate = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int ad_view_container = 2131361797;
			
			// aapt resource value: 0x7f0a0006
			public const int add_btn = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int appbarLayout = 2131361799;
			
			// aapt resource value: 0x7f0a0008
			public const int arrivalName = 2131361800;
			
			// aapt resource value: 0x7f0a0009
			public const int arrivalStop_txtBox = 2131361801;
			
			// aapt resource value: 0x7f0a000a
			public const int arrivalStop_txtLayout = 2131361802;
			
			// aapt resource value: 0x7f0a000b
			public const int arrivalTime = 2131361803;
			
			// aapt resource value: 0x7f0a000c
			public const int backgroundColor = 2131361804;
			
			// aapt resource value: 0x7f0a000d
			public const int baseLayout = 2131361805;
			
			// aapt resource value: 0x7f0a000e
			public const int baseLayoutColor = 2131361806;
			
			// aapt resource value: 0x7f0a000f
			public const int base_card_view = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public const int btnBack = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public const int btnUpdate = 2131361809;
			
			// aapt resource value: 0x7f0a0012
			public const int btn_All = 2131361810;
			
			// aapt resource value: 0x7f0a0013
			public const int btn_Requested = 2131361811;
			
			// aapt resource value: 0x7f0a0014
			public const int btn_next = 2131361812;
			
			// aapt resource value: 0x7f0a0015
			public const int btn_skip = 2131361813;
			
			// aapt resource value: 0x7f0a0016
			public const int busLines = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public const int chipGroupFilters = 2131361815;
			
			// aapt resource value: 0x7f0a0018
			public const int closeFilterButton = 2131361816;
			
			// aapt resource value: 0x7f0a0019
			public const int close_btn = 2131361817;
			
			// aapt resource value: 0x7f0a001a
			public const int collapsingToolbarNearToMe = 2131361818;
			
			// aapt resource value: 0x7f0a001b
			public const int colorImage = 2131361819;
			
			// aapt resource value: 0x7f0a001c
			public const int colorPalete = 2131361820;
			
			// aapt resource value: 0x7f0a001d
			public const int constraintLayout = 2131361821;
			
			// aapt resource value: 0x7f0a001f
			public const int coverageLink = 2131361823;
			
			// aapt resource value: 0x7f0a0020
			public const int dataLayout = 2131361824;
			
			// aapt resource value: 0x7f0a0021
			public const int delayMinutes = 2131361825;
			
			// aapt resource value: 0x7f0a0022
			public const int departureName = 2131361826;
			
			// aapt resource value: 0x7f0a0023
			public const int departureStop_txtBox = 2131361827;
			
			// aapt resource value: 0x7f0a0024
			public const int departureStop_txtBox800034 = 2131361828;
			
			// aapt resource value: 0x7f0a0025
			public const int departureStop_txtLayout = 2131361829;
			
			// aapt resource value: 0x7f0a0026
			public const int departureStop_txtLayout34 = 2131361830;
			
			// aapt resource value: 0x7f0a0027
			public const int departureTime = 2131361831;
			
			// aapt resource value: 0x7f0a0028
			public const int departureTime1 = 2131361832;
			
			// aapt resource value: 0x7f0a0029
			public const int departureTime2 = 2131361833;
			
			// aapt resource value: 0x7f0a002a
			public const int departure_layout = 2131361834;
			
			// aapt resource value: 0x7f0a002b
			public const int departure_txtBox = 2131361835;
			
			// aapt resource value: 0x7f0a002c
			public const int departuresList = 2131361836;
			
			// aapt resource value: 0x7f0a002d
			public const int departures_card_checkmark = 2131361837;
			
			// aapt resource value: 0x7f0a002e
			public const int disableLayer = 2131361838;
			
			// aapt resource value: 0x7f0a002f
			public const int drawer_layout = 2131361839;
			
			// aapt resource value: 0x7f0a0030
			public const int fg_config = 2131361840;
			
			// aapt resource value: 0x7f0a0031
			public const int foregroundColor = 2131361841;
			
			// aapt resource value: 0x7f0a0033
			public const int fragmentLayoutOpacity = 2131361843;
			
			// aapt resource value: 0x7f0a0034
			public const int fragment_container = 2131361844;
			
			// aapt resource value: 0x7f0a0035
			public const int fragment_nearToMe = 2131361845;
			
			// aapt resource value: 0x7f0a0037
			public const int headsignTextView = 2131361847;
			
			// aapt resource value: 0x7f0a0038
			public const int helpInput_layout = 2131361848;
			
			// aapt resource value: 0x7f0a0039
			public const int helpLayout = 2131361849;
			
			// aapt resource value: 0x7f0a003a
			public const int helpText = 2131361850;
			
			// aapt resource value: 0x7f0a003b
			public const int help_btn = 2131361851;
			
			// aapt resource value: 0x7f0a003c
			public const int help_layout = 2131361852;
			
			// aapt resource value: 0x7f0a003d
			public const int help_text = 2131361853;
			
			// aapt resource value: 0x7f0a003e
			public const int help_txtBox = 2131361854;
			
			// aapt resource value: 0x7f0a003f
			public const int icon = 2131361855;
			
			// aapt resource value: 0x7f0a0040
			public const int icon1 = 2131361856;
			
			// aapt resource value: 0x7f0a0041
			public const int icon2 = 2131361857;
			
			// aapt resource value: 0x7f0a0042
			public const int iconImageView = 2131361858;
			
			// aapt resource value: 0x7f0a0043
			public const int identifier1 = 2131361859;
			
			// aapt resource value: 0x7f0a0044
			public const int identifier2 = 2131361860;
			
			// aapt resource value: 0x7f0a0045
			public const int identifierColor = 2131361861;
			
			// aapt resource value: 0x7f0a0046
			public const int identifierLayout1 = 2131361862;
			
			// aapt resource value: 0x7f0a0047
			public const int identifierLayout2 = 2131361863;
			
			// aapt resource value: 0x7f0a0048
			public const int identifierLayout3 = 2131361864;
			
			// aapt resource value: 0x7f0a0049
			public const int identifierLayout4 = 2131361865;
			
			// aapt resource value: 0x7f0a004a
			public const int identifierLayout5 = 2131361866;
			
			// aapt resource value: 0x7f0a004b
			public const int imageIcon = 2131361867;
			
			// aapt resource value: 0x7f0a004c
			public const int imageView2 = 2131361868;
			
			// aapt resource value: 0x7f0a004d
			public const int imageView3 = 2131361869;
			
			// aapt resource value: 0x7f0a004e
			public const int imgSelectColor = 2131361870;
			
			// aapt resource value: 0x7f0a004f
			public const int imgWalk = 2131361871;
			
			// aapt resource value: 0x7f0a0050
			public const int img_PreviewColor = 2131361872;
			
			// aapt resource value: 0x7f0a0051
			public const int iv_refresh = 2131361873;
			
			// aapt resource value: 0x7f0a0052
			public const int iv_titlebackground = 2131361874;
			
			// aapt resource value: 0x7f0a0053
			public const int iv_viewbackground = 2131361875;
			
			// aapt resource value: 0x7f0a0054
			public const int ligneIdentifier = 2131361876;
			
			// aapt resource value: 0x7f0a0055
			public const int lineIdentifier = 2131361877;
			
			// aapt resource value: 0x7f0a0056
			public const int lineIdentifier1 = 2131361878;
			
			// aapt resource value: 0x7f0a0057
			public const int lineIdentifier2 = 2131361879;
			
			// aapt resource value: 0x7f0a0058
			public const int lineIdentifier3 = 2131361880;
			
			// aapt resource value: 0x7f0a0059
			public const int lineIdentifier4 = 2131361881;
			
			// aapt resource value: 0x7f0a005a
			public const int lineIdentifier5 = 2131361882;
			
			// aapt resource value: 0x7f0a005b
			public const int lineIdentifierBackground = 2131361883;
			
			// aapt resource value: 0x7f0a005c
			public const int lineIndetifier = 2131361884;
			
			// aapt resource value: 0x7f0a005d
			public const int lineSelected = 2131361885;
			
			// aapt resource value: 0x7f0a005e
			public const int linebox = 2131361886;
			
			// aapt resource value: 0x7f0a005f
			public const int linesBaseLayout = 2131361887;
			
			// aapt resource value: 0x7f0a0060
			public const int linesList = 2131361888;
			
			// aapt resource value: 0x7f0a0061
			public const int linesListId = 2131361889;
			
			// aapt resource value: 0x7f0a0062
			public const int listView = 2131361890;
			
			// aapt resource value: 0x7f0a0063
			public const int llBuses = 2131361891;
			
			// aapt resource value: 0x7f0a0064
			public const int llMetro = 2131361892;
			
			// aapt resource value: 0x7f0a0065
			public const int llOther = 2131361893;
			
			// aapt resource value: 0x7f0a0066
			public const int llTrains = 2131361894;
			
			// aapt resource value: 0x7f0a0067
			public const int llTrams = 2131361895;
			
			// aapt resource value: 0x7f0a0068
			public const int locationPin = 2131361896;
			
			// aapt resource value: 0x7f0a0069
			public const int longName = 2131361897;
			
			// aapt resource value: 0x7f0a006a
			public const int lv_widgetList = 2131361898;
			
			// aapt resource value: 0x7f0a006b
			public const int mainToolbar = 2131361899;
			
			// aapt resource value: 0x7f0a006c
			public const int map = 2131361900;
			
			// aapt resource value: 0x7f0a006d
			public const int materialNestedScrollView = 2131361901;
			
			// aapt resource value: 0x7f0a006e
			public const int menu_item_map = 2131361902;
			
			// aapt resource value: 0x7f0a006f
			public const int metroLines = 2131361903;
			
			// aapt resource value: 0x7f0a0070
			public const int myText = 2131361904;
			
			// aapt resource value: 0x7f0a0071
			public const int nameTXT = 2131361905;
			
			// aapt resource value: 0x7f0a0072
			public const int nav_AddDepartures = 2131361906;
			
			// aapt resource value: 0x7f0a0073
			public const int nav_AddRoute = 2131361907;
			
			// aapt resource value: 0x7f0a0074
			public const int nav_Customization = 2131361908;
			
			// aapt resource value: 0x7f0a0075
			public const int nav_FirstLaunch = 2131361909;
			
			// aapt resource value: 0x7f0a0076
			public const int nav_about = 2131361910;
			
			// aapt resource value: 0x7f0a0077
			public const int nav_buyPremium = 2131361911;
			
			// aapt resource value: 0x7f0a0078
			public const int nav_feedback = 2131361912;
			
			// aapt resource value: 0x7f0a0079
			public const int nav_settings = 2131361913;
			
			// aapt resource value: 0x7f0a007a
			public const int nav_view_start = 2131361914;
			
			// aapt resource value: 0x7f0a007b
			public const int neartome_depLoc_tryagain_btn = 2131361915;
			
			// aapt resource value: 0x7f0a007c
			public const int noStationLayout = 2131361916;
			
			// aapt resource value: 0x7f0a007d
			public const int otherLines = 2131361917;
			
			// aapt resource value: 0x7f0a007e
			public const int pb_load = 2131361918;
			
			// aapt resource value: 0x7f0a007f
			public const int primaryColor = 2131361919;
			
			// aapt resource value: 0x7f0a0080
			public const int progress = 2131361920;
			
			// aapt resource value: 0x7f0a0081
			public const int progressBarLayout = 2131361921;
			
			// aapt resource value: 0x7f0a0082
			public const int recyclerView = 2131361922;
			
			// aapt resource value: 0x7f0a0083
			public const int reload_progress_bar_layout = 2131361923;
			
			// aapt resource value: 0x7f0a0084
			public const int resultsLayout = 2131361924;
			
			// aapt resource value: 0x7f0a0085
			public const int routeList = 2131361925;
			
			// aapt resource value: 0x7f0a0086
			public const int routeName = 2131361926;
			
			// aapt resource value: 0x7f0a0087
			public const int route_card_departure_time = 2131361927;
			
			// aapt resource value: 0x7f0a0088
			public const int route_card_lines = 2131361928;
			
			// aapt resource value: 0x7f0a0089
			public const int routelist = 2131361929;
			
			// aapt resource value: 0x7f0a008a
			public const int routes_card_departure_time = 2131361930;
			
			// aapt resource value: 0x7f0a008b
			public const int routes_card_duration = 2131361931;
			
			// aapt resource value: 0x7f0a008c
			public const int routes_card_lines_layout = 2131361932;
			
			// aapt resource value: 0x7f0a008d
			public const int routes_card_stations_txt = 2131361933;
			
			// aapt resource value: 0x7f0a008e
			public const int search_btn = 2131361934;
			
			// aapt resource value: 0x7f0a008f
			public const int seekBarBlue = 2131361935;
			
			// aapt resource value: 0x7f0a0090
			public const int seekBarGreen = 2131361936;
			
			// aapt resource value: 0x7f0a0091
			public const int seekBarRed = 2131361937;
			
			// aapt resource value: 0x7f0a0092
			public const int selectAll = 2131361938;
			
			// aapt resource value: 0x7f0a0093
			public const int selectAllLayout = 2131361939;
			
			// aapt resource value: 0x7f0a0094
			public const int selectStationList = 2131361940;
			
			// aapt resource value: 0x7f0a0095
			public const int shortName = 2131361941;
			
			// aapt resource value: 0x7f0a0096
			public const int shortName1 = 2131361942;
			
			// aapt resource value: 0x7f0a0097
			public const int shortName2 = 2131361943;
			
			// aapt resource value: 0x7f0a0098
			public const int shortName3 = 2131361944;
			
			// aapt resource value: 0x7f0a0099
			public const int shortName4 = 2131361945;
			
			// aapt resource value: 0x7f0a009a
			public const int shortName5 = 2131361946;
			
			// aapt resource value: 0x7f0a009b
			public const int showDetail = 2131361947;
			
			// aapt resource value: 0x7f0a009c
			public const int showNextDepartures = 2131361948;
			
			// aapt resource value: 0x7f0a009d
			public const int stationDestName = 2131361949;
			
			// aapt resource value: 0x7f0a009e
			public const int stationDistance = 2131361950;
			
			// aapt resource value: 0x7f0a009f
			public const int stationList = 2131361951;
			
			// aapt resource value: 0x7f0a00a0
			public const int stationName = 2131361952;
			
			// aapt resource value: 0x7f0a00a1
			public const int stationSelected = 2131361953;
			
			// aapt resource value: 0x7f0a00a2
			public const int tab_layout = 2131361954;
			
			// aapt resource value: 0x7f0a00a3
			public const int textViewHeadsign = 2131361955;
			
			// aapt resource value: 0x7f0a00a4
			public const int timeTXT = 2131361956;
			
			// aapt resource value: 0x7f0a00a5
			public const int timeTextView = 2131361957;
			
			// aapt resource value: 0x7f0a00a6
			public const int timeTextViewDelta = 2131361958;
			
			// aapt resource value: 0x7f0a00a7
			public const int timetableRecyclerView = 2131361959;
			
			// aapt resource value: 0x7f0a00a8
			public const int title1 = 2131361960;
			
			// aapt resource value: 0x7f0a00a9
			public const int title2 = 2131361961;
			
			// aapt resource value: 0x7f0a00aa
			public const int titleBackground = 2131361962;
			
			// aapt resource value: 0x7f0a00ab
			public const int toggleButtons = 2131361963;
			
			// aapt resource value: 0x7f0a00ac
			public const int toolbar = 2131361964;
			
			// aapt resource value: 0x7f0a00ad
			public const int trainLines = 2131361965;
			
			// aapt resource value: 0x7f0a00ae
			public const int tramLines = 2131361966;
			
			// aapt resource value: 0x7f0a00af
			public const int tv_stand = 2131361967;
			
			// aapt resource value: 0x7f0a00b0
			public const int tv_title = 2131361968;
			
			// aapt resource value: 0x7f0a00b1
			public const int txtAppVersion = 2131361969;
			
			// aapt resource value: 0x7f0a00b2
			public const int txtColorHex = 2131361970;
			
			// aapt resource value: 0x7f0a00b3
			public const int updateTime = 2131361971;
			
			// aapt resource value: 0x7f0a00b4
			public const int updatingLabel = 2131361972;
			
			// aapt resource value: 0x7f0a00b5
			public const int view_pager = 2131361973;
			
			// aapt resource value: 0x7f0a00b6
			public const int widgetBackground = 2131361974;
			
			// aapt resource value: 0x7f0a00b7
			public const int widget_bckgd = 2131361975;
			
			// aapt resource value: 0x7f0a00b8
			public const int widget_departures_card_pinned_layout = 2131361976;
			
			// aapt resource value: 0x7f0a00b9
			public const int widget_departures_card_title = 2131361977;
			
			// aapt resource value: 0x7f0a00ba
			public const int widget_route_card_arrive_station = 2131361978;
			
			// aapt resource value: 0x7f0a00bb
			public const int widget_route_card_departure_station = 2131361979;
			
			// aapt resource value: 0x7f0a00bc
			public const int widgetsList = 2131361980;
			
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0d00ae
			public const int AddRoute = 2131558574;
			
			// aapt resource value: 0x7f0d00af
			public const int AppWidgetDepartures = 2131558575;
			
			// aapt resource value: 0x7f0d00b0
			public const int BoardItem = 2131558576;
			
			// aapt resource value: 0x7f0d00b1
			public const int BusStopIdentifier = 2131558577;
			
			// aapt resource value: 0x7f0d00b2
			public const int ColorGridItem = 2131558578;
			
			// aapt resource value: 0x7f0d00b3
			public const int Dialog_About = 2131558579;
			
			// aapt resource value: 0x7f0d00b4
			public const int Dialog_ColorPicker = 2131558580;
			
			// aapt resource value: 0x7f0d00b5
			public const int FirstLaunch = 2131558581;
			
			// aapt resource value: 0x7f0d00b6
			public const int GridListItem = 2131558582;
			
			// aapt resource value: 0x7f0d00b7
			public const int RouteNestedItem = 2131558583;
			
			// aapt resource value: 0x7f0d00b9
			public const int StationItem = 2131558585;
			
			// aapt resource value: 0x7f0d00ba
			public const int StationNestedItem = 2131558586;
			
			// aapt resource value: 0x7f0d00bb
			public const int TimetableNestedItem = 2131558587;
			
			// aapt resource value: 0x7f0d00bc
			public const int WelcomeSlide1 = 2131558588;
			
			// aapt resource value: 0x7f0d00bd
			public const int WelcomeSlide2 = 2131558589;
			
			// aapt resource value: 0x7f0d00be
			public const int WelcomeSlide3 = 2131558590;
			
			// aapt resource value: 0x7f0d00bf
			public const int WelcomeSlide4 = 2131558591;
			
			// aapt resource value: 0x7f0d00c0
			public const int WelcomeSlide5 = 2131558592;
			
			// aapt resource value: 0x7f0d00c1
			public const int WidgetDeparturesItem = 2131558593;
			
			// aapt resource value: 0x7f0d00c2
			public const int WidgetRoutesItem = 2131558594;
			
			// aapt resource value: 0x7f0d00c3
			public const int activity_ShortcutActivity = 2131558595;
			
			// aapt resource value: 0x7f0d00c4
			public const int add_widget = 2131558596;
			
			// aapt resource value: 0x7f0d00c5
			public const int appwidgetroutes_layout = 2131558597;
			
			// aapt resource value: 0x7f0d00c6
			public const int board_page_layout = 2131558598;
			
			// aapt resource value: 0x7f0d00c7
			public const int config_activity_layout = 2131558599;
			
			// aapt resource value: 0x7f0d00c8
			public const int configactivity_layout = 2131558600;
			
			// aapt resource value: 0x7f0d00c9
			public const int customization = 2131558601;
			
			// aapt resource value: 0x7f0d00ca
			public const int detail_page_layout = 2131558602;
			
			// aapt resource value: 0x7f0d00cb
			public const int main_page = 2131558603;
			
			// aapt resource value: 0x7f0d00cc
			public const int map_page = 2131558604;
			
			// aapt resource value: 0x7f0d00cd
			public const int nearto_loading_fragment_layout = 2131558605;
			
			// aapt resource value: 0x7f0d00ce
			public const int neartome_departureslist = 2131558606;
			
			// aapt resource value: 0x7f0d00cf
			public const int neartome_departureslist_notfound = 2131558607;
			
			// aapt resource value: 0x7f0d00d0
			public const int route_data_card_with_caption_layout_simplify = 2131558608;
			
			// aapt resource value: 0x7f0d00d1
			public const int route_data_detailed_card_simplified = 2131558609;
			
			// aapt resource value: 0x7f0d00d2
			public const int route_widget_card = 2131558610;
			
			// aapt resource value: 0x7f0d00d3
			public const int selectstation_fragment_layout = 2131558611;
			
			// aapt resource value: 0x7f0d00d4
			public const int timetable_widget_card = 2131558612;
			
			// aapt resource value: 0x7f0d00d5
			public const int widget_departures_card = 2131558613;
			
			// aapt resource value: 0x7f0d00d6
			public const int widget_routes_card = 2131558614;
			
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f0e0003
			public const int list_context_menu = 2131623939;
			
			// aapt resource value: 0x7f0e0004
			public const int menuNearTo = 2131623940;
			
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f120000
			public const int UserData_CZ = 2131886080;
			
			// aapt resource value: 0x7f120001
			public const int UserData_DE = 2131886081;
			
			// aapt resource value: 0x7f120002
			public const int UserData_ES = 2131886082;
			
			// aapt resource value: 0x7f120003
			public const int UserData_FR = 2131886083;
			
			// aapt resource value: 0x7f120004
			public const int UserData_GB = 2131886084;
			
			// aapt resource value: 0x7f120005
			public const int UserData_US = 2131886085;
			
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f110103
			public const int ActionGallery_Permission = 2131820803;
			
			// aapt resource value: 0x7f110104
			public const int AddDeparturesAllDone_Dialog_Text = 2131820804;
			
			// aapt resource value: 0x7f110105
			public const int AddDeparturesAllDone_Dialog_Title = 2131820805;
			
			// aapt resource value: 0x7f110106
			public const int Delete = 2131820806;
			
			// aapt resource value: 0x7f110107
			public const int Dialog_Delete_Cancel = 2131820807;
			
			// aapt resource value: 0x7f110108
			public const int Dialog_Wrong_HEX = 2131820808;
			
			// aapt resource value: 0x7f110109
			public const int Hour = 2131820809;
			
			// aapt resource value: 0x7f11010a
			public const int MapApiKey = 2131820810;
			
			// aapt resource value: 0x7f11010b
			public const int MinuteTiny = 2131820811;
			
			// aapt resource value: 0x7f11010c
			public const int MyLocationPermissionTitle = 2131820812;
			
			// aapt resource value: 0x7f11010d
			public const int StandCaption = 2131820813;
			
			// aapt resource value: 0x7f11010e
			public const int action_settings = 2131820814;
			
			// aapt resource value: 0x7f11010f
			public const int ad_publisher_id = 2131820815;
			
			// aapt resource value: 0x7f110110
			public const int ad_unit_id_test = 2131820816;
			
			// aapt resource value: 0x7f110111
			public const int addstop_wizard_step2 = 2131820817;
			
			// aapt resource value: 0x7f110112
			public const int addstop_wizard_step3 = 2131820818;
			
			// aapt resource value: 0x7f110113
			public const int app_theme_dark = 2131820819;
			
			// aapt resource value: 0x7f110114
			public const int app_theme_light = 2131820820;
			
			// aapt resource value: 0x7f110115
			public const int app_theme_system = 2131820821;
			
			// aapt resource value: 0x7f110116
			public const int banner_ad_unit_idNear = 2131820822;
			
			// aapt resource value: 0x7f110117
			public const int customization_widget = 2131820823;
			
			// aapt resource value: 0x7f110118
			public const int deletelayer = 2131820824;
			
			// aapt resource value: 0x7f110119
			public const int dlgAbout_txtAppVersion = 2131820825;
			
			// aapt resource value: 0x7f11011a
			public const int first_start_Btn_Finish = 2131820826;
			
			// aapt resource value: 0x7f11011b
			public const int first_start_Btn_Next = 2131820827;
			
			// aapt resource value: 0x7f11011c
			public const int google_maps_url = 2131820828;
			
			// aapt resource value: 0x7f11011d
			public const int help_addSTop_1 = 2131820829;
			
			// aapt resource value: 0x7f11011e
			public const int help_addSTop_2 = 2131820830;
			
			// aapt resource value: 0x7f11011f
			public const int here_account_url = 2131820831;
			
			// aapt resource value: 0x7f110120
			public const int here_transit_url = 2131820832;
			
			// aapt resource value: 0x7f110121
			public const int inAppBilling_PurchaseError = 2131820833;
			
			// aapt resource value: 0x7f110122
			public const int kh_app_id = 2131820834;
			
			// aapt resource value: 0x7f110123
			public const int kh_app_sec = 2131820835;
			
			// aapt resource value: 0x7f110124
			public const int label_update_time = 2131820836;
			
			// aapt resource value: 0x7f110125
			public const int location_alert_message = 2131820837;
			
			// aapt resource value: 0x7f110126
			public const int location_alert_title = 2131820838;
			
			// aapt resource value: 0x7f110127
			public const int main_NoInternetConnectionText = 2131820839;
			
			// aapt resource value: 0x7f110128
			public const int meters = 2131820840;
			
			// aapt resource value: 0x7f110129
			public const int nearToMe_depLoc_Filter_TransportType_bus = 2131820841;
			
			// aapt resource value: 0x7f11012a
			public const int nearToMe_depLoc_Filter_TransportType_subway = 2131820842;
			
			// aapt resource value: 0x7f11012b
			public const int nearToMe_depLoc_Filter_TransportType_train = 2131820843;
			
			// aapt resource value: 0x7f11012c
			public const int nearToMe_depLoc_Filter_TransportType_tram = 2131820844;
			
			// aapt resource value: 0x7f11012d
			public const int networkNotAvailable = 2131820845;
			
			// aapt resource value: 0x7f11012e
			public const int new_changewidget = 2131820846;
			
			// aapt resource value: 0x7f11012f
			public const int place_updating = 2131820847;
			
			// aapt resource value: 0x7f110130
			public const int removewidget = 2131820848;
			
			// aapt resource value: 0x7f110131
			public const int removewidgettitle = 2131820849;
			
			// aapt resource value: 0x7f110132
			public const int str_NoResult = 2131820850;
			
			// aapt resource value: 0x7f110133
			public const int str_no_internet_connection_error = 2131820851;
			
			// aapt resource value: 0x7f110134
			public const int string_tooManyRequests = 2131820852;
			
			// aapt resource value: 0x7f110135
			public const int toolbarStops = 2131820853;
			
			// aapt resource value: 0x7f110136
			public const int transit_updating = 2131820854;
			
			// aapt resource value: 0x7f110137
			public const int updates = 2131820855;
			
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f130000
			public const int MaterialAlertDialog = 2131951616;
			
			// aapt resource value: 0x7f130001
			public const int ThemeOverlay_Albevo_MaterialAlertDialog = 2131951617;
			
			// aapt resource value: 0x7f130002
			public const int ThemeOverlay_App_MaterialAlertDialog = 2131951618;
			
			// aapt resource value: 0x7f130003
			public const int ThemeOverlay_App_MaterialAlertDialog_Information = 2131951619;
			
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f140000
			public const int identifiercolor = 2132017152;
			
			// aapt resource value: 0x7f140001
			public const int opacity = 2132017153;
			
			// aapt resource value: 0x7f140002
			public const int settings = 2132017154;
			
		}
		
	}
}
#pragma warning restore 1591
