#pragma warning disable 1591

namespace myDepartures {
	
	
	/// <summary>
	///  Máte přístup ke všem zdrojům zadaným ve vaší aplikaci.
	/// </summary>
	public partial class Resource {
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0d0000
			public const int abc_action_bar_title_item = 2131558400;
			
			// aapt resource value: 0x7f0d0001
			public const int abc_action_bar_up_container = 2131558401;
			
			// aapt resource value: 0x7f0d0002
			public const int abc_action_menu_item_layout = 2131558402;
			
			// aapt resource value: 0x7f0d0003
			public const int abc_action_menu_layout = 2131558403;
			
			// aapt resource value: 0x7f0d0004
			public const int abc_action_mode_bar = 2131558404;
			
			// aapt resource value: 0x7f0d0005
			public const int abc_action_mode_close_item_material = 2131558405;
			
			// aapt resource value: 0x7f0d0006
			public const int abc_activity_chooser_view = 2131558406;
			
			// aapt resource value: 0x7f0d0007
			public const int abc_activity_chooser_view_list_item = 2131558407;
			
			// aapt resource value: 0x7f0d0008
			public const int abc_alert_dialog_button_bar_material = 2131558408;
			
			// aapt resource value: 0x7f0d0009
			public const int abc_alert_dialog_material = 2131558409;
			
			// aapt resource value: 0x7f0d000a
			public const int abc_alert_dialog_title_material = 2131558410;
			
			// aapt resource value: 0x7f0d000b
			public const int abc_cascading_menu_item_layout = 2131558411;
			
			// aapt resource value: 0x7f0d000c
			public const int abc_dialog_title_material = 2131558412;
			
			// aapt resource value: 0x7f0d000d
			public const int abc_expanded_menu_layout = 2131558413;
			
			// aapt resource value: 0x7f0d000e
			public const int abc_list_menu_item_checkbox = 2131558414;
			
			// aapt resource value: 0x7f0d000f
			public const int abc_list_menu_item_icon = 2131558415;
			
			// aapt resource value: 0x7f0d0010
			public const int abc_list_menu_item_layout = 2131558416;
			
			// aapt resource value: 0x7f0d0011
			public const int abc_list_menu_item_radio = 2131558417;
			
			// aapt resource value: 0x7f0d0012
			public const int abc_popup_menu_header_item_layout = 2131558418;
			
			// aapt resource value: 0x7f0d0013
			public const int abc_popup_menu_item_layout = 2131558419;
			
			// aapt resource value: 0x7f0d0014
			public const int abc_screen_content_include = 2131558420;
			
			// aapt resource value: 0x7f0d0015
			public const int abc_screen_simple = 2131558421;
			
			// aapt resource value: 0x7f0d0016
			public const int abc_screen_simple_overlay_action_mode = 2131558422;
			
			// aapt resource value: 0x7f0d0017
			public const int abc_screen_toolbar = 2131558423;
			
			// aapt resource value: 0x7f0d0018
			public const int abc_search_dropdown_item_icons_2line = 2131558424;
			
			// aapt resource value: 0x7f0d0019
			public const int abc_search_view = 2131558425;
			
			// aapt resource value: 0x7f0d001a
			public const int abc_select_dialog_material = 2131558426;
			
			// aapt resource value: 0x7f0d001b
			public const int abc_tooltip = 2131558427;
			
			// aapt resource value: 0x7f0d001c
			public const int activity_main = 2131558428;
			
			// aapt resource value: 0x7f0d001d
			public const int activity_nearToMe = 2131558429;
			
			// aapt resource value: 0x7f0d001e
			public const int addDepartures = 2131558430;
			
			// aapt resource value: 0x7f0d001f
			public const int addRoute = 2131558431;
			
			// aapt resource value: 0x7f0d0020
			public const int app_bar_main = 2131558432;
			
			// aapt resource value: 0x7f0d0021
			public const int boardViewItem = 2131558433;
			
			// aapt resource value: 0x7f0d0022
			public const int browser_actions_context_menu_page = 2131558434;
			
			// aapt resource value: 0x7f0d0023
			public const int browser_actions_context_menu_row = 2131558435;
			
			// aapt resource value: 0x7f0d0024
			public const int colorPickerItem = 2131558436;
			
			// aapt resource value: 0x7f0d0025
			public const int configActivity = 2131558437;
			
			// aapt resource value: 0x7f0d0026
			public const int configActivityDeparturesItem = 2131558438;
			
			// aapt resource value: 0x7f0d0027
			public const int configActivityRoutesItem = 2131558439;
			
			// aapt resource value: 0x7f0d0028
			public const int content_main = 2131558440;
			
			// aapt resource value: 0x7f0d0029
			public const int custom_dialog = 2131558441;
			
			// aapt resource value: 0x7f0d002a
			public const int customization_fragment = 2131558442;
			
			// aapt resource value: 0x7f0d002b
			public const int departuresDetail = 2131558443;
			
			// aapt resource value: 0x7f0d002c
			public const int design_bottom_navigation_item = 2131558444;
			
			// aapt resource value: 0x7f0d002d
			public const int design_bottom_sheet_dialog = 2131558445;
			
			// aapt resource value: 0x7f0d002e
			public const int design_layout_snackbar = 2131558446;
			
			// aapt resource value: 0x7f0d002f
			public const int design_layout_snackbar_include = 2131558447;
			
			// aapt resource value: 0x7f0d0030
			public const int design_layout_tab_icon = 2131558448;
			
			// aapt resource value: 0x7f0d0031
			public const int design_layout_tab_text = 2131558449;
			
			// aapt resource value: 0x7f0d0032
			public const int design_menu_item_action_area = 2131558450;
			
			// aapt resource value: 0x7f0d0033
			public const int design_navigation_item = 2131558451;
			
			// aapt resource value: 0x7f0d0034
			public const int design_navigation_item_header = 2131558452;
			
			// aapt resource value: 0x7f0d0035
			public const int design_navigation_item_separator = 2131558453;
			
			// aapt resource value: 0x7f0d0036
			public const int design_navigation_item_subheader = 2131558454;
			
			// aapt resource value: 0x7f0d0037
			public const int design_navigation_menu = 2131558455;
			
			// aapt resource value: 0x7f0d0038
			public const int design_navigation_menu_item = 2131558456;
			
			// aapt resource value: 0x7f0d0039
			public const int design_text_input_end_icon = 2131558457;
			
			// aapt resource value: 0x7f0d003a
			public const int design_text_input_start_icon = 2131558458;
			
			// aapt resource value: 0x7f0d003b
			public const int dialog_about = 2131558459;
			
			// aapt resource value: 0x7f0d003c
			public const int dialog_colorPicker = 2131558460;
			
			// aapt resource value: 0x7f0d003d
			public const int expand_button = 2131558461;
			
			// aapt resource value: 0x7f0d003e
			public const int firstLaunch = 2131558462;
			
			// aapt resource value: 0x7f0d003f
			public const int image_frame = 2131558463;
			
			// aapt resource value: 0x7f0d0040
			public const int lineIdentifier = 2131558464;
			
			// aapt resource value: 0x7f0d0041
			public const int mainListViewDeparturesItem = 2131558465;
			
			// aapt resource value: 0x7f0d0042
			public const int mainListViewRouteItem = 2131558466;
			
			// aapt resource value: 0x7f0d0043
			public const int mainPage = 2131558467;
			
			// aapt resource value: 0x7f0d0044
			public const int mainPageConfigActivity = 2131558468;
			
			// aapt resource value: 0x7f0d0045
			public const int mapFragment = 2131558469;
			
			// aapt resource value: 0x7f0d0046
			public const int material_chip_input_combo = 2131558470;
			
			// aapt resource value: 0x7f0d0047
			public const int material_clock_display = 2131558471;
			
			// aapt resource value: 0x7f0d0048
			public const int material_clock_display_divider = 2131558472;
			
			// aapt resource value: 0x7f0d0049
			public const int material_clock_period_toggle = 2131558473;
			
			// aapt resource value: 0x7f0d004a
			public const int material_clock_period_toggle_land = 2131558474;
			
			// aapt resource value: 0x7f0d004b
			public const int material_clockface_textview = 2131558475;
			
			// aapt resource value: 0x7f0d004c
			public const int material_clockface_view = 2131558476;
			
			// aapt resource value: 0x7f0d004d
			public const int material_radial_view_group = 2131558477;
			
			// aapt resource value: 0x7f0d004e
			public const int material_textinput_timepicker = 2131558478;
			
			// aapt resource value: 0x7f0d004f
			public const int material_time_chip = 2131558479;
			
			// aapt resource value: 0x7f0d0050
			public const int material_time_input = 2131558480;
			
			// aapt resource value: 0x7f0d0051
			public const int material_timepicker = 2131558481;
			
			// aapt resource value: 0x7f0d0052
			public const int material_timepicker_dialog = 2131558482;
			
			// aapt resource value: 0x7f0d0053
			public const int material_timepicker_textinput_display = 2131558483;
			
			// aapt resource value: 0x7f0d0054
			public const int mtrl_alert_dialog = 2131558484;
			
			// aapt resource value: 0x7f0d0055
			public const int mtrl_alert_dialog_actions = 2131558485;
			
			// aapt resource value: 0x7f0d0056
			public const int mtrl_alert_dialog_title = 2131558486;
			
			// aapt resource value: 0x7f0d0057
			public const int mtrl_alert_select_dialog_item = 2131558487;
			
			// aapt resource value: 0x7f0d0058
			public const int mtrl_alert_select_dialog_multichoice = 2131558488;
			
			// aapt resource value: 0x7f0d0059
			public const int mtrl_alert_select_dialog_singlechoice = 2131558489;
			
			// aapt resource value: 0x7f0d005a
			public const int mtrl_calendar_day = 2131558490;
			
			// aapt resource value: 0x7f0d005b
			public const int mtrl_calendar_day_of_week = 2131558491;
			
			// aapt resource value: 0x7f0d005c
			public const int mtrl_calendar_days_of_week = 2131558492;
			
			// aapt resource value: 0x7f0d005d
			public const int mtrl_calendar_horizontal = 2131558493;
			
			// aapt resource value: 0x7f0d005e
			public const int mtrl_calendar_month = 2131558494;
			
			// aapt resource value: 0x7f0d005f
			public const int mtrl_calendar_month_labeled = 2131558495;
			
			// aapt resource value: 0x7f0d0060
			public const int mtrl_calendar_month_navigation = 2131558496;
			
			// aapt resource value: 0x7f0d0061
			public const int mtrl_calendar_months = 2131558497;
			
			// aapt resource value: 0x7f0d0062
			public const int mtrl_calendar_vertical = 2131558498;
			
			// aapt resource value: 0x7f0d0063
			public const int mtrl_calendar_year = 2131558499;
			
			// aapt resource value: 0x7f0d0064
			public const int mtrl_layout_snackbar = 2131558500;
			
			// aapt resource value: 0x7f0d0065
			public const int mtrl_layout_snackbar_include = 2131558501;
			
			// aapt resource value: 0x7f0d0066
			public const int mtrl_picker_actions = 2131558502;
			
			// aapt resource value: 0x7f0d0067
			public const int mtrl_picker_dialog = 2131558503;
			
			// aapt resource value: 0x7f0d0068
			public const int mtrl_picker_fullscreen = 2131558504;
			
			// aapt resource value: 0x7f0d0069
			public const int mtrl_picker_header_dialog = 2131558505;
			
			// aapt resource value: 0x7f0d006a
			public const int mtrl_picker_header_fullscreen = 2131558506;
			
			// aapt resource value: 0x7f0d006b
			public const int mtrl_picker_header_selection_text = 2131558507;
			
			// aapt resource value: 0x7f0d006c
			public const int mtrl_picker_header_title_text = 2131558508;
			
			// aapt resource value: 0x7f0d006d
			public const int mtrl_picker_header_toggle = 2131558509;
			
			// aapt resource value: 0x7f0d006e
			public const int mtrl_picker_text_input_date = 2131558510;
			
			// aapt resource value: 0x7f0d006f
			public const int mtrl_picker_text_input_date_range = 2131558511;
			
			// aapt resource value: 0x7f0d0070
			public const int nav_header_main = 2131558512;
			
			// aapt resource value: 0x7f0d0071
			public const int nearToMeDepartures = 2131558513;
			
			// aapt resource value: 0x7f0d0072
			public const int nearToMeLoading = 2131558514;
			
			// aapt resource value: 0x7f0d0073
			public const int nearToMeNotFound = 2131558515;
			
			// aapt resource value: 0x7f0d0074
			public const int nearToMeSelectStation = 2131558516;
			
			// aapt resource value: 0x7f0d0075
			public const int nestedListView_row = 2131558517;
			
			// aapt resource value: 0x7f0d0076
			public const int notification_action = 2131558518;
			
			// aapt resource value: 0x7f0d0077
			public const int notification_action_tombstone = 2131558519;
			
			// aapt resource value: 0x7f0d0078
			public const int notification_template_custom_big = 2131558520;
			
			// aapt resource value: 0x7f0d0079
			public const int notification_template_icon_group = 2131558521;
			
			// aapt resource value: 0x7f0d007a
			public const int notification_template_part_chronometer = 2131558522;
			
			// aapt resource value: 0x7f0d007b
			public const int notification_template_part_time = 2131558523;
			
			// aapt resource value: 0x7f0d007c
			public const int preference = 2131558524;
			
			// aapt resource value: 0x7f0d007d
			public const int preference_category = 2131558525;
			
			// aapt resource value: 0x7f0d007e
			public const int preference_category_material = 2131558526;
			
			// aapt resource value: 0x7f0d007f
			public const int preference_dialog_edittext = 2131558527;
			
			// aapt resource value: 0x7f0d0080
			public const int preference_dropdown = 2131558528;
			
			// aapt resource value: 0x7f0d0081
			public const int preference_dropdown_material = 2131558529;
			
			// aapt resource value: 0x7f0d0082
			public const int preference_information = 2131558530;
			
			// aapt resource value: 0x7f0d0083
			public const int preference_information_material = 2131558531;
			
			// aapt resource value: 0x7f0d0084
			public const int preference_list_fragment = 2131558532;
			
			// aapt resource value: 0x7f0d0085
			public const int preference_material = 2131558533;
			
			// aapt resource value: 0x7f0d0086
			public const int preference_recyclerview = 2131558534;
			
			// aapt resource value: 0x7f0d0087
			public const int preference_widget_checkbox = 2131558535;
			
			// aapt resource value: 0x7f0d0088
			public const int preference_widget_seekbar = 2131558536;
			
			// aapt resource value: 0x7f0d0089
			public const int preference_widget_seekbar_material = 2131558537;
			
			// aapt resource value: 0x7f0d008a
			public const int preference_widget_switch = 2131558538;
			
			// aapt resource value: 0x7f0d008b
			public const int preference_widget_switch_compat = 2131558539;
			
			// aapt resource value: 0x7f0d008c
			public const int preferenceCategory = 2131558540;
			
			// aapt resource value: 0x7f0d008d
			public const int routesDetail = 2131558541;
			
			// aapt resource value: 0x7f0d008e
			public const int routeSimplifiedViewItem = 2131558542;
			
			// aapt resource value: 0x7f0d008f
			public const int routeViewItem = 2131558543;
			
			// aapt resource value: 0x7f0d0090
			public const int sectionNestedListView_row = 2131558544;
			
			// aapt resource value: 0x7f0d0091
			public const int select_dialog_item_material = 2131558545;
			
			// aapt resource value: 0x7f0d0092
			public const int select_dialog_multichoice_material = 2131558546;
			
			// aapt resource value: 0x7f0d0093
			public const int select_dialog_singlechoice_material = 2131558547;
			
			// aapt resource value: 0x7f0d0094
			public const int stationViewItem = 2131558548;
			
			// aapt resource value: 0x7f0d0095
			public const int support_simple_spinner_dropdown_item = 2131558549;
			
			// aapt resource value: 0x7f0d0096
			public const int test_action_chip = 2131558550;
			
			// aapt resource value: 0x7f0d0097
			public const int test_chip_zero_corner_radius = 2131558551;
			
			// aapt resource value: 0x7f0d0098
			public const int test_design_checkbox = 2131558552;
			
			// aapt resource value: 0x7f0d0099
			public const int test_design_radiobutton = 2131558553;
			
			// aapt resource value: 0x7f0d009a
			public const int test_reflow_chipgroup = 2131558554;
			
			// aapt resource value: 0x7f0d009b
			public const int test_toolbar = 2131558555;
			
			// aapt resource value: 0x7f0d009c
			public const int test_toolbar_custom_background = 2131558556;
			
			// aapt resource value: 0x7f0d009d
			public const int test_toolbar_elevation = 2131558557;
			
			// aapt resource value: 0x7f0d009e
			public const int test_toolbar_surface = 2131558558;
			
			// aapt resource value: 0x7f0d009f
			public const int text_view_with_line_height_from_appearance = 2131558559;
			
			// aapt resource value: 0x7f0d00a0
			public const int text_view_with_line_height_from_layout = 2131558560;
			
			// aapt resource value: 0x7f0d00a1
			public const int text_view_with_line_height_from_style = 2131558561;
			
			// aapt resource value: 0x7f0d00a2
			public const int text_view_with_theme_line_height = 2131558562;
			
			// aapt resource value: 0x7f0d00a3
			public const int text_view_without_line_height = 2131558563;
			
			// aapt resource value: 0x7f0d00a4
			public const int timetableNestedListView_row = 2131558564;
			
			// aapt resource value: 0x7f0d00a5
			public const int welcomeSlide1 = 2131558565;
			
			// aapt resource value: 0x7f0d00a6
			public const int welcomeSlide2 = 2131558566;
			
			// aapt resource value: 0x7f0d00a7
			public const int welcomeSlide3 = 2131558567;
			
			// aapt resource value: 0x7f0d00a8
			public const int welcomeSlide4 = 2131558568;
			
			// aapt resource value: 0x7f0d00a9
			public const int welcomeSlide5 = 2131558569;
			
			// aapt resource value: 0x7f0d00aa
			public const int widget_departures = 2131558570;
			
			// aapt resource value: 0x7f0d00ab
			public const int widget_routes = 2131558571;
			
			// aapt resource value: 0x7f0d00ac
			public const int widgetDeparture_row = 2131558572;
			
			// aapt resource value: 0x7f0d00ad
			public const int widgetRoute_row = 2131558573;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f0f0000
			public const int ic_launcher = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int ic_launcher_foreground = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int ic_launcher_round = 2131689474;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public partial class Plurals {
			
			// aapt resource value: 0x7f100000
			public const int mtrl_badge_content_description = 2131755008;
			
			static Plurals() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Plurals() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f0e0000
			public const int activity_main_drawer = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int menu_main = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int menu_nearToMe = 2131623938;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f110000
			public const int abc_action_bar_home_description = 2131820544;
			
			// aapt resource value: 0x7f110001
			public const int abc_action_bar_up_description = 2131820545;
			
			// aapt resource value: 0x7f110002
			public const int abc_action_menu_overflow_description = 2131820546;
			
			// aapt resource value: 0x7f110003
			public const int abc_action_mode_done = 2131820547;
			
			// aapt resource value: 0x7f110004
			public const int abc_activity_chooser_view_see_all = 2131820548;
			
			// aapt resource value: 0x7f110005
			public const int abc_activitychooserview_choose_application = 2131820549;
			
			// aapt resource value: 0x7f110006
			public const int abc_capital_off = 2131820550;
			
			// aapt resource value: 0x7f110007
			public const int abc_capital_on = 2131820551;
			
			// aapt resource value: 0x7f110008
			public const int abc_menu_alt_shortcut_label = 2131820552;
			
			// aapt resource value: 0x7f110009
			public const int abc_menu_ctrl_shortcut_label = 2131820553;
			
			// aapt resource value: 0x7f11000a
			public const int abc_menu_delete_shortcut_label = 2131820554;
			
			// aapt resource value: 0x7f11000b
			public const int abc_menu_enter_shortcut_label = 2131820555;
			
			// aapt resource value: 0x7f11000c
			public const int abc_menu_function_shortcut_label = 2131820556;
			
			// aapt resource value: 0x7f11000d
			public const int abc_menu_meta_shortcut_label = 2131820557;
			
			// aapt resource value: 0x7f11000e
			public const int abc_menu_shift_shortcut_label = 2131820558;
			
			// aapt resource value: 0x7f11000f
			public const int abc_menu_space_shortcut_label = 2131820559;
			
			// aapt resource value: 0x7f110010
			public const int abc_menu_sym_shortcut_label = 2131820560;
			
			// aapt resource value: 0x7f110011
			public const int abc_prepend_shortcut_label = 2131820561;
			
			// aapt resource value: 0x7f110012
			public const int abc_search_hint = 2131820562;
			
			// aapt resource value: 0x7f110013
			public const int abc_searchview_description_clear = 2131820563;
			
			// aapt resource value: 0x7f110014
			public const int abc_searchview_description_query = 2131820564;
			
			// aapt resource value: 0x7f110015
			public const int abc_searchview_description_search = 2131820565;
			
			// aapt resource value: 0x7f110016
			public const int abc_searchview_description_submit = 2131820566;
			
			// aapt resource value: 0x7f110017
			public const int abc_searchview_description_voice = 2131820567;
			
			// aapt resource value: 0x7f110018
			public const int abc_shareactionprovider_share_with = 2131820568;
			
			// aapt resource value: 0x7f110019
			public const int abc_shareactionprovider_share_with_application = 2131820569;
			
			// aapt resource value: 0x7f11001a
			public const int abc_toolbar_collapse_description = 2131820570;
			
			// aapt resource value: 0x7f11001b
			public const int about = 2131820571;
			
			// aapt resource value: 0x7f11001c
			public const int action_delete = 2131820572;
			
			// aapt resource value: 0x7f11001d
			public const int action_edit = 2131820573;
			
			// aapt resource value: 0x7f11001e
			public const int action_map = 2131820574;
			
			// aapt resource value: 0x7f11001f
			public const int action_update = 2131820575;
			
			// aapt resource value: 0x7f110020
			public const int adaptiveBannerID = 2131820576;
			
			// aapt resource value: 0x7f110021
			public const int adaptiveBannerID2 = 2131820577;
			
			// aapt resource value: 0x7f110022
			public const int addNewRoute = 2131820578;
			
			// aapt resource value: 0x7f110023
			public const int addNewStop = 2131820579;
			
			// aapt resource value: 0x7f110024
			public const int addStopHelp = 2131820580;
			
			// aapt resource value: 0x7f110025
			public const int admob_publisher_id = 2131820581;
			
			// aapt resource value: 0x7f110026
			public const int allDepartures = 2131820582;
			
			// aapt resource value: 0x7f110027
			public const int anyError = 2131820583;
			
			// aapt resource value: 0x7f110028
			public const int appControl = 2131820584;
			
			// aapt resource value: 0x7f110029
			public const int appControlsHelp = 2131820585;
			
			// aapt resource value: 0x7f11002a
			public const int appID = 2131820586;
			
			// aapt resource value: 0x7f11002b
			public const int appTheme = 2131820587;
			
			// aapt resource value: 0x7f11002c
			public const int appWizard = 2131820588;
			
			// aapt resource value: 0x7f11002d
			public const int app_name = 2131820589;
			
			// aapt resource value: 0x7f11002e
			public const int appbar_scrolling_view_behavior = 2131820590;
			
			// aapt resource value: 0x7f11002f
			public const int arrivalStop = 2131820591;
			
			// aapt resource value: 0x7f110030
			public const int baseDistUnit = 2131820592;
			
			// aapt resource value: 0x7f110031
			public const int bottom_sheet_behavior = 2131820593;
			
			// aapt resource value: 0x7f110032
			public const int bottomsheet_action_expand_halfway = 2131820594;
			
			// aapt resource value: 0x7f110033
			public const int bus = 2131820595;
			
			// aapt resource value: 0x7f110034
			public const int cancel = 2131820596;
			
			// aapt resource value: 0x7f110035
			public const int character_counter_content_description = 2131820597;
			
			// aapt resource value: 0x7f110036
			public const int character_counter_overflowed_content_description = 2131820598;
			
			// aapt resource value: 0x7f110037
			public const int character_counter_pattern = 2131820599;
			
			// aapt resource value: 0x7f110038
			public const int chip_text = 2131820600;
			
			// aapt resource value: 0x7f110039
			public const int clear_text_end_icon_content_description = 2131820601;
			
			// aapt resource value: 0x7f11003a
			public const int closeEdit = 2131820602;
			
			// aapt resource value: 0x7f11003b
			public const int colorSettings = 2131820603;
			
			// aapt resource value: 0x7f11003c
			public const int common_google_play_services_enable_button = 2131820604;
			
			// aapt resource value: 0x7f11003d
			public const int common_google_play_services_enable_text = 2131820605;
			
			// aapt resource value: 0x7f11003e
			public const int common_google_play_services_enable_title = 2131820606;
			
			// aapt resource value: 0x7f11003f
			public const int common_google_play_services_install_button = 2131820607;
			
			// aapt resource value: 0x7f110040
			public const int common_google_play_services_install_text = 2131820608;
			
			// aapt resource value: 0x7f110041
			public const int common_google_play_services_install_title = 2131820609;
			
			// aapt resource value: 0x7f110042
			public const int common_google_play_services_notification_channel_name = 2131820610;
			
			// aapt resource value: 0x7f110043
			public const int common_google_play_services_notification_ticker = 2131820611;
			
			// aapt resource value: 0x7f110044
			public const int common_google_play_services_unknown_issue = 2131820612;
			
			// aapt resource value: 0x7f110045
			public const int common_google_play_services_unsupported_text = 2131820613;
			
			// aapt resource value: 0x7f110046
			public const int common_google_play_services_update_button = 2131820614;
			
			// aapt resource value: 0x7f110047
			public const int common_google_play_services_update_text = 2131820615;
			
			// aapt resource value: 0x7f110048
			public const int common_google_play_services_update_title = 2131820616;
			
			// aapt resource value: 0x7f110049
			public const int common_google_play_services_updating_text = 2131820617;
			
			// aapt resource value: 0x7f11004a
			public const int common_google_play_services_wear_update_text = 2131820618;
			
			// aapt resource value: 0x7f11004b
			public const int common_open_on_phone = 2131820619;
			
			// aapt resource value: 0x7f11004c
			public const int common_signin_button_text = 2131820620;
			
			// aapt resource value: 0x7f11004d
			public const int common_signin_button_text_long = 2131820621;
			
			// aapt resource value: 0x7f11004e
			public const int confirmDeleteText = 2131820622;
			
			// aapt resource value: 0x7f11004f
			public const int confirmDeleteTitle = 2131820623;
			
			// aapt resource value: 0x7f110050
			public const int connectionError = 2131820624;
			
			// aapt resource value: 0x7f110051
			public const int copy = 2131820625;
			
			// aapt resource value: 0x7f110052
			public const int copy_toast_msg = 2131820626;
			
			// aapt resource value: 0x7f110053
			public const int coverageHelp = 2131820627;
			
			// aapt resource value: 0x7f110054
			public const int coverageInformation = 2131820628;
			
			// aapt resource value: 0x7f110055
			public const int coverageLocation = 2131820629;
			
			// aapt resource value: 0x7f110056
			public const int current = 2131820630;
			
			// aapt resource value: 0x7f110057
			public const int delete = 2131820631;
			
			// aapt resource value: 0x7f110058
			public const int departureStop = 2131820632;
			
			// aapt resource value: 0x7f110059
			public const int departures = 2131820633;
			
			// aapt resource value: 0x7f11005a
			public const int departuresFrom = 2131820634;
			
			// aapt resource value: 0x7f11005b
			public const int departuresHelp = 2131820635;
			
			// aapt resource value: 0x7f11005c
			public const int disabled = 2131820636;
			
			// aapt resource value: 0x7f11005d
			public const int enabled = 2131820637;
			
			// aapt resource value: 0x7f11005e
			public const int error_icon_content_description = 2131820638;
			
			// aapt resource value: 0x7f11005f
			public const int expand_button_title = 2131820639;
			
			// aapt resource value: 0x7f110060
			public const int exposed_dropdown_menu_content_description = 2131820640;
			
			// aapt resource value: 0x7f110061
			public const int fab_transformation_scrim_behavior = 2131820641;
			
			// aapt resource value: 0x7f110062
			public const int fab_transformation_sheet_behavior = 2131820642;
			
			// aapt resource value: 0x7f110063
			public const int fallback_menu_item_copy_link = 2131820643;
			
			// aapt resource value: 0x7f110064
			public const int fallback_menu_item_open_in_browser = 2131820644;
			
			// aapt resource value: 0x7f110065
			public const int fallback_menu_item_share_link = 2131820645;
			
			// aapt resource value: 0x7f110066
			public const int feedback = 2131820646;
			
			// aapt resource value: 0x7f110067
			public const int filteredDepartures = 2131820647;
			
			// aapt resource value: 0x7f110068
			public const int from = 2131820648;
			
			// aapt resource value: 0x7f110069
			public const int fullCoverageInformation = 2131820649;
			
			// aapt resource value: 0x7f11006a
			public const int gettingPosition = 2131820650;
			
			// aapt resource value: 0x7f11006b
			public const int googleKey = 2131820651;
			
			// aapt resource value: 0x7f11006c
			public const int googlePlayError = 2131820652;
			
			// aapt resource value: 0x7f11006d
			public const int hereConsumerKey = 2131820653;
			
			// aapt resource value: 0x7f11006e
			public const int hereSecretKey = 2131820654;
			
			// aapt resource value: 0x7f11006f
			public const int hide_bottom_view_on_scroll_behavior = 2131820655;
			
			// aapt resource value: 0x7f110070
			public const int hoursShortcut = 2131820656;
			
			// aapt resource value: 0x7f110071
			public const int icon_content_description = 2131820657;
			
			// aapt resource value: 0x7f110072
			public const int invalidColorHex = 2131820658;
			
			// aapt resource value: 0x7f110073
			public const int item_view_role_description = 2131820659;
			
			// aapt resource value: 0x7f110074
			public const int lineIdentifierBackground = 2131820660;
			
			// aapt resource value: 0x7f110075
			public const int locationPermisionText = 2131820661;
			
			// aapt resource value: 0x7f110076
			public const int locationPermisionTitle = 2131820662;
			
			// aapt resource value: 0x7f110077
			public const int material_clock_display_divider = 2131820663;
			
			// aapt resource value: 0x7f110078
			public const int material_clock_toggle_content_description = 2131820664;
			
			// aapt resource value: 0x7f110079
			public const int material_hour_selection = 2131820665;
			
			// aapt resource value: 0x7f11007a
			public const int material_hour_suffix = 2131820666;
			
			// aapt resource value: 0x7f11007b
			public const int material_minute_selection = 2131820667;
			
			// aapt resource value: 0x7f11007c
			public const int material_minute_suffix = 2131820668;
			
			// aapt resource value: 0x7f11007d
			public const int material_slider_range_end = 2131820669;
			
			// aapt resource value: 0x7f11007e
			public const int material_slider_range_start = 2131820670;
			
			// aapt resource value: 0x7f11007f
			public const int material_timepicker_am = 2131820671;
			
			// aapt resource value: 0x7f110080
			public const int material_timepicker_clock_mode_description = 2131820672;
			
			// aapt resource value: 0x7f110081
			public const int material_timepicker_hour = 2131820673;
			
			// aapt resource value: 0x7f110082
			public const int material_timepicker_minute = 2131820674;
			
			// aapt resource value: 0x7f110083
			public const int material_timepicker_pm = 2131820675;
			
			// aapt resource value: 0x7f110084
			public const int material_timepicker_select_time = 2131820676;
			
			// aapt resource value: 0x7f110085
			public const int material_timepicker_text_input_mode_description = 2131820677;
			
			// aapt resource value: 0x7f110086
			public const int minShortcut = 2131820678;
			
			// aapt resource value: 0x7f110087
			public const int mtrl_badge_numberless_content_description = 2131820679;
			
			// aapt resource value: 0x7f110088
			public const int mtrl_chip_close_icon_content_description = 2131820680;
			
			// aapt resource value: 0x7f110089
			public const int mtrl_exceed_max_badge_number_content_description = 2131820681;
			
			// aapt resource value: 0x7f11008a
			public const int mtrl_exceed_max_badge_number_suffix = 2131820682;
			
			// aapt resource value: 0x7f11008b
			public const int mtrl_picker_a11y_next_month = 2131820683;
			
			// aapt resource value: 0x7f11008c
			public const int mtrl_picker_a11y_prev_month = 2131820684;
			
			// aapt resource value: 0x7f11008d
			public const int mtrl_picker_announce_current_selection = 2131820685;
			
			// aapt resource value: 0x7f11008e
			public const int mtrl_picker_cancel = 2131820686;
			
			// aapt resource value: 0x7f11008f
			public const int mtrl_picker_confirm = 2131820687;
			
			// aapt resource value: 0x7f110090
			public const int mtrl_picker_date_header_selected = 2131820688;
			
			// aapt resource value: 0x7f110091
			public const int mtrl_picker_date_header_title = 2131820689;
			
			// aapt resource value: 0x7f110092
			public const int mtrl_picker_date_header_unselected = 2131820690;
			
			// aapt resource value: 0x7f110093
			public const int mtrl_picker_day_of_week_column_header = 2131820691;
			
			// aapt resource value: 0x7f110094
			public const int mtrl_picker_invalid_format = 2131820692;
			
			// aapt resource value: 0x7f110095
			public const int mtrl_picker_invalid_format_example = 2131820693;
			
			// aapt resource value: 0x7f110096
			public const int mtrl_picker_invalid_format_use = 2131820694;
			
			// aapt resource value: 0x7f110097
			public const int mtrl_picker_invalid_range = 2131820695;
			
			// aapt resource value: 0x7f110098
			public const int mtrl_picker_navigate_to_year_description = 2131820696;
			
			// aapt resource value: 0x7f110099
			public const int mtrl_picker_out_of_range = 2131820697;
			
			// aapt resource value: 0x7f11009a
			public const int mtrl_picker_range_header_only_end_selected = 2131820698;
			
			// aapt resource value: 0x7f11009b
			public const int mtrl_picker_range_header_only_start_selected = 2131820699;
			
			// aapt resource value: 0x7f11009c
			public const int mtrl_picker_range_header_selected = 2131820700;
			
			// aapt resource value: 0x7f11009d
			public const int mtrl_picker_range_header_title = 2131820701;
			
			// aapt resource value: 0x7f11009e
			public const int mtrl_picker_range_header_unselected = 2131820702;
			
			// aapt resource value: 0x7f11009f
			public const int mtrl_picker_save = 2131820703;
			
			// aapt resource value: 0x7f1100a0
			public const int mtrl_picker_text_input_date_hint = 2131820704;
			
			// aapt resource value: 0x7f1100a1
			public const int mtrl_picker_text_input_date_range_end_hint = 2131820705;
			
			// aapt resource value: 0x7f1100a2
			public const int mtrl_picker_text_input_date_range_start_hint = 2131820706;
			
			// aapt resource value: 0x7f1100a3
			public const int mtrl_picker_text_input_day_abbr = 2131820707;
			
			// aapt resource value: 0x7f1100a4
			public const int mtrl_picker_text_input_month_abbr = 2131820708;
			
			// aapt resource value: 0x7f1100a5
			public const int mtrl_picker_text_input_year_abbr = 2131820709;
			
			// aapt resource value: 0x7f1100a6
			public const int mtrl_picker_toggle_to_calendar_input_mode = 2131820710;
			
			// aapt resource value: 0x7f1100a7
			public const int mtrl_picker_toggle_to_day_selection = 2131820711;
			
			// aapt resource value: 0x7f1100a8
			public const int mtrl_picker_toggle_to_text_input_mode = 2131820712;
			
			// aapt resource value: 0x7f1100a9
			public const int mtrl_picker_toggle_to_year_selection = 2131820713;
			
			// aapt resource value: 0x7f1100aa
			public const int navigation_drawer_close = 2131820714;
			
			// aapt resource value: 0x7f1100ab
			public const int navigation_drawer_open = 2131820715;
			
			// aapt resource value: 0x7f1100ac
			public const int nearToMeRadiusSummary = 2131820716;
			
			// aapt resource value: 0x7f1100ad
			public const int nearToMeRadiusTitle = 2131820717;
			
			// aapt resource value: 0x7f1100ae
			public const int newStop = 2131820718;
			
			// aapt resource value: 0x7f1100af
			public const int next = 2131820719;
			
			// aapt resource value: 0x7f1100b0
			public const int nextDepartures = 2131820720;
			
			// aapt resource value: 0x7f1100b1
			public const int nextRoutes = 2131820721;
			
			// aapt resource value: 0x7f1100b2
			public const int noPlaceFound = 2131820722;
			
			// aapt resource value: 0x7f1100b3
			public const int noSelectedItem = 2131820723;
			
			// aapt resource value: 0x7f1100b4
			public const int noSelection = 2131820724;
			
			// aapt resource value: 0x7f1100b5
			public const int noStopFound = 2131820725;
			
			// aapt resource value: 0x7f1100b6
			public const int noTransportSelected = 2131820726;
			
			// aapt resource value: 0x7f1100b7
			public const int not_set = 2131820727;
			
			// aapt resource value: 0x7f1100b8
			public const int offline_notification_text = 2131820728;
			
			// aapt resource value: 0x7f1100b9
			public const int offline_notification_title = 2131820729;
			
			// aapt resource value: 0x7f1100ba
			public const int offline_opt_in_confirm = 2131820730;
			
			// aapt resource value: 0x7f1100bb
			public const int offline_opt_in_confirmation = 2131820731;
			
			// aapt resource value: 0x7f1100bc
			public const int offline_opt_in_decline = 2131820732;
			
			// aapt resource value: 0x7f1100bd
			public const int offline_opt_in_message = 2131820733;
			
			// aapt resource value: 0x7f1100be
			public const int offline_opt_in_title = 2131820734;
			
			// aapt resource value: 0x7f1100bf
			public const int ok = 2131820735;
			
			// aapt resource value: 0x7f1100c0
			public const int opacity = 2131820736;
			
			// aapt resource value: 0x7f1100c1
			public const int overrideIdentifierColorSummary = 2131820737;
			
			// aapt resource value: 0x7f1100c2
			public const int overrideIdentifierColorTitle = 2131820738;
			
			// aapt resource value: 0x7f1100c3
			public const int password_toggle_content_description = 2131820739;
			
			// aapt resource value: 0x7f1100c4
			public const int path_password_eye = 2131820740;
			
			// aapt resource value: 0x7f1100c5
			public const int path_password_eye_mask_strike_through = 2131820741;
			
			// aapt resource value: 0x7f1100c6
			public const int path_password_eye_mask_visible = 2131820742;
			
			// aapt resource value: 0x7f1100c7
			public const int path_password_strike_through = 2131820743;
			
			// aapt resource value: 0x7f1100c8
			public const int personalDataSummary = 2131820744;
			
			// aapt resource value: 0x7f1100c9
			public const int personalDataTitle = 2131820745;
			
			// aapt resource value: 0x7f1100ca
			public const int preference_copied = 2131820746;
			
			// aapt resource value: 0x7f1100cb
			public const int privacy_url = 2131820747;
			
			// aapt resource value: 0x7f1100cd
			public const int removeAds = 2131820749;
			
			// aapt resource value: 0x7f1100ce
			public const int route = 2131820750;
			
			// aapt resource value: 0x7f1100cf
			public const int routes = 2131820751;
			
			// aapt resource value: 0x7f1100d0
			public const int routesHelp = 2131820752;
			
			// aapt resource value: 0x7f1100d1
			public const int s1 = 2131820753;
			
			// aapt resource value: 0x7f1100d2
			public const int s2 = 2131820754;
			
			// aapt resource value: 0x7f1100d3
			public const int s3 = 2131820755;
			
			// aapt resource value: 0x7f1100d4
			public const int s4 = 2131820756;
			
			// aapt resource value: 0x7f1100d5
			public const int s5 = 2131820757;
			
			// aapt resource value: 0x7f1100d6
			public const int s6 = 2131820758;
			
			// aapt resource value: 0x7f1100d7
			public const int s7 = 2131820759;
			
			// aapt resource value: 0x7f1100d8
			public const int save = 2131820760;
			
			// aapt resource value: 0x7f1100d9
			public const int search = 2131820761;
			
			// aapt resource value: 0x7f1100da
			public const int searchPlace = 2131820762;
			
			// aapt resource value: 0x7f1100db
			public const int searchStop = 2131820763;
			
			// aapt resource value: 0x7f1100dc
			public const int searchTransit = 2131820764;
			
			// aapt resource value: 0x7f1100dd
			public const int search_menu_title = 2131820765;
			
			// aapt resource value: 0x7f1100de
			public const int selectAll = 2131820766;
			
			// aapt resource value: 0x7f1100df
			public const int selected = 2131820767;
			
			// aapt resource value: 0x7f1100e0
			public const int settings = 2131820768;
			
			// aapt resource value: 0x7f1100e1
			public const int shortcutHelp = 2131820769;
			
			// aapt resource value: 0x7f1100e2
			public const int shortcutNearToMeLabel = 2131820770;
			
			// aapt resource value: 0x7f1100e3
			public const int shortcutNearToMeLongLabel = 2131820771;
			
			// aapt resource value: 0x7f1100e4
			public const int skip = 2131820772;
			
			// aapt resource value: 0x7f1100e5
			public const int start = 2131820773;
			
			// aapt resource value: 0x7f1100e6
			public const int status_bar_notification_info_overflow = 2131820774;
			
			// aapt resource value: 0x7f1100e7
			public const int stopMapHelp = 2131820775;
			
			// aapt resource value: 0x7f1100e8
			public const int stopName = 2131820776;
			
			// aapt resource value: 0x7f1100e9
			public const int stopNameHelp = 2131820777;
			
			// aapt resource value: 0x7f1100ea
			public const int stopNameText = 2131820778;
			
			// aapt resource value: 0x7f1100eb
			public const int subway = 2131820779;
			
			// aapt resource value: 0x7f1100ec
			public const int summary_collapsed_preference_list = 2131820780;
			
			// aapt resource value: 0x7f1100ed
			public const int systemTheme = 2131820781;
			
			// aapt resource value: 0x7f1100ef
			public const int to = 2131820783;
			
			// aapt resource value: 0x7f1100f0
			public const int train = 2131820784;
			
			// aapt resource value: 0x7f1100f1
			public const int tram = 2131820785;
			
			// aapt resource value: 0x7f1100f2
			public const int tryAgain = 2131820786;
			
			// aapt resource value: 0x7f1100f3
			public const int upToDateDepartures = 2131820787;
			
			// aapt resource value: 0x7f1100f4
			public const int update = 2131820788;
			
			// aapt resource value: 0x7f1100f5
			public const int updated = 2131820789;
			
			// aapt resource value: 0x7f1100f6
			public const int updatedExample = 2131820790;
			
			// aapt resource value: 0x7f1100f7
			public const int v7_preference_off = 2131820791;
			
			// aapt resource value: 0x7f1100f8
			public const int v7_preference_on = 2131820792;
			
			// aapt resource value: 0x7f1100f9
			public const int version = 2131820793;
			
			// aapt resource value: 0x7f1100fa
			public const int widgetBackgroundColor = 2131820794;
			
			// aapt resource value: 0x7f1100fb
			public const int widgetBackgroundOpacity = 2131820795;
			
			// aapt resource value: 0x7f1100fc
			public const int widgetControlsHelp = 2131820796;
			
			// aapt resource value: 0x7f1100fd
			public const int widgetCustomization = 2131820797;
			
			// aapt resource value: 0x7f1100fe
			public const int widgetForegroundColor = 2131820798;
			
			// aapt resource value: 0x7f1100ff
			public const int widgetPinned = 2131820799;
			
			// aapt resource value: 0x7f110100
			public const int widgetPreview = 2131820800;
			
			// aapt resource value: 0x7f110101
			public const int widgetTitleBackgroundColor = 2131820801;
			
			// aapt resource value: 0x7f110102
			public const int widgetTitleOpacity = 2131820802;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
