/*
 * Gathers the game's audio clip paths as public static strings, grouped by folder prefix:
 * background music, general sound effects, a few "base/" navigation sounds and voice-over lines.
 * The GreatX_Y methods and LoadingSound each build a fixed list of these paths on every call and
 * return one entry chosen uniformly at random. The fields are mutable statics that are read at
 * call time, so reassigning one at runtime also changes what the pickers return.
 */
using UnityEngine;

public class SoundConfig 
{

	/// <summary>
	/// Great sounds after player made foods succeed.
	/// When players press a wrong button, or complete main tasks, or unlock food mixtures to make, or unlock colors to dye.
	/// 
	/// Play these sounds in line with the "hit" sound effects label that have progress bars by default.
	/// 
	/// </summary>

	//base sounds
	public static string Bgm_make="BG Music/Fun energetic";
	/// <summary>
	/// Music paths sit under "BG Music/". The other groups use "Sounds/", "base/" and "VO/", and
	/// only these folder prefixes tell the groups apart.
	/// </summary>
	public static string Bgm_home="BG Music/Midnight In Tokyo";
	public static string Bgm_bubble="BG Music/Upbeat Acoustic Summer Fun";


	/// <summary>
	/// Some paths appear under two names. Sound_ClickBtn holds the same path as Sound_click_button,
	/// and Sound_Unlock the same as Sound_magic_effect. Either name of a pair refers to one file.
	/// </summary>
	public static string Sound_Bells_Shake ="Sounds/Bells shake";
	public static string Sound_ClickBtn="Sounds/Click button";
	public static string Sound_Select="";
	public static string Sound_Unlock="Sounds/Magic effect";

	/// <summary>
	/// These three use the "base/" folder. Sound_reset holds the "base/select" path.
	/// </summary>
	public static string Sound_reset ="base/select";
	public static string Sound_next  ="base/next";
	public static string Sound_previous ="base/previous";

	public static string Sound_bling="Sounds/bling";
	/// <summary>
	/// Sound_popup repeats the path of Sound_window_pop_up, and Sound_Slide_the_sight repeats
	/// Sound_slide_sight further down.
	/// </summary>
	public static string Sound_popup	 	="Sounds/Window pop up";
	public static string Sound_Digital_alarm_clock_warning	="Sounds/Digital alarm clock warning";
	public static string Sound_Dust	 		="Sounds/Dust";
	public static string Sound_Duster	 	="Sounds/Duster";
	public static string Sound_Failure	 	="Sounds/Failure";
	public static string Sound_Food_processor		 ="Sounds/Food processor";
	public static string Sound_Handeled_ice_crusher	 ="Sounds/Handeled ice crusher";
	public static string Sound_Ice_craking			 ="Sounds/Ice craking";
	public static string Sound_Ice_cubes_fall		 ="Sounds/Ice cubes fall";
	public static string Sound_Knife				 ="Sounds/Knife";
	public static string Sound_Knife_cutting		 ="Sounds/Knife cutting";
	public static string Sound_Lock_On_Button		 ="Sounds/Lock On Button";
	public static string Sound_Magic_swoosh			 ="Sounds/Magic swoosh";
	public static string Sound_Ninja_scream1		 ="Sounds/Ninja scream1";
	public static string Sound_Ninja_scream2		 ="Sounds/Ninja scream2";
	public static string Sound_Pouring_soda			 ="Sounds/Pouring soda";
	public static string Sound_Single_click			 ="Sounds/Single click";
	public static string Sound_Slide_the_sight		 ="Sounds/Slide the sight";


	/// <summary>
	/// Several field names here differ from their file names. For example, Sound_clock_claps holds
	/// "Sounds/Claps" and Sound_monster_eat holds "Sounds/BITE", so go by the string when tracing
	/// which file a name refers to.
	/// </summary>
	public static string Sound_bottle_open			 ="Sounds/Bottle open";
	public static string Sound_bread_fall			 ="Sounds/Bread fall";
	public static string Sound_burp					 ="Sounds/Burp";
	public static string Sound_butter_spray			 ="Sounds/Butter spray";
	public static string Sound_Camera				 ="Sounds/Camera";
	public static string Sound_click_button			 ="Sounds/Click button";
	public static string Sound_clock_wind_up		 ="Sounds/Clock wind-up";
	public static string Sound_clock_claps		 		 ="Sounds/Claps";
	public static string Sound_coin_toss_into_piggy_bank ="Sounds/Coin toss into piggy bank";
	public static string Sound_cookie_cutter			 ="Sounds/Cookie cutter";
	public static string Sound_cut_food					 ="Sounds/Cut food";
	public static string Sound_ding						 ="Sounds/Ding";
	public static string Sound_drag_corn				 ="Sounds/Drag corn";
	public static string Sound_drink					 ="Sounds/Drink";
	public static string Sound_eat_cream				 ="Sounds/Eat cream";
	public static string Sound_egg_break				 ="Sounds/Egg break";
	public static string Sound_fall_down				 ="Sounds/Fall down";
	public static string Sound_freezer_running			 ="Sounds/Freezer running";
	public static string Sound_frying_food				 ="Sounds/Frying food";
	public static string Sound_hit						 ="Sounds/Hit";
	/// <summary>
	/// These two laughter paths are under "Sounds/", and they are the ones the Great1 and Great5_1
	/// pickers use. Vo_kids_laughing_2 is a separate path under "VO/" that no picker uses.
	/// </summary>
	public static string Sound_kids_laughing_2			 ="Sounds/Kids Laughing 2";
	public static string Sound_kids_laughing_3			 ="Sounds/Kids Laughing 3";
	public static string Sound_liquid_hit				 ="Sounds/Liquid hit";
	public static string Sound_liquid_mix				 ="Sounds/Liquid mixing";
	public static string Sound_loading1					 ="Sounds/loading_1";
	public static string Sound_loading2					 ="Sounds/loading_2";
	public static string Sound_loading3					 ="Sounds/loading_3";
	public static string Sound_magic_effect				 ="Sounds/Magic effect";
	public static string Sound_monster_eat				 ="Sounds/BITE";
	/// <summary>
	/// Sound_open_and_close_door and Sound_open_close_door name two different files whose names
	/// differ in wording and letter case.
	/// </summary>
	public static string Sound_open_and_close_door		 ="Sounds/Open and close door";
	public static string Sound_open_close_door			 ="Sounds/Open Close Door";
	public static string Sound_open_glass_cover			 ="Sounds/Open glass cover";
	public static string Sound_paper_tear				 ="Sounds/Paper tear";
	public static string Sound_pick_up_coins			 ="Sounds/Pick up coins";
	public static string Sound_plastic_bag				 ="Sounds/Plastic bag";
	public static string Sound_popcorn_box_open			 ="Sounds/Popcorn box open";
	public static string Sound_pour_cereal				 ="Sounds/Pour Cereal";
	public static string Sound_pour_corn_kernal			 ="Sounds/Pour corn kernal";
	public static string Sound_pour_flour				 ="Sounds/Pour flour";
	public static string Sound_pouring_juice			 ="Sounds/Pouring juice";
	public static string Sound_pouring_sauce			 ="Sounds/Pouring sauce";
	public static string Sound_press_keyboard			 ="Sounds/Press keyboard";
	public static string Sound_pull_plastic_wrap		 ="Sounds/Pull plastic wrap";
	public static string Sound_rolling_pin_fall			 ="Sounds/Rolling pin fall";
	public static string Sound_rolling_pin				 ="Sounds/Rolling pin";
	public static string Sound_rubbing					 ="Sounds/Rubbing";
	public static string Sound_salt_shaker				 ="Sounds/Salt shaker";
	public static string Sound_scissors					 ="Sounds/Scissors";
	public static string Sound_selection_bar_move_in	 ="Sounds/Selection bar move in";
	public static string Sound_shake					 ="Sounds/Shake";
	public static string Sound_shake_bowl				 ="Sounds/Shake bowl";
	public static string Sound_spring					 ="Sounds/Spring";
	public static string Sound_sprinkles				 ="Sounds/Shake sprinkles";
	public static string Sound_shave_ice				 ="Sounds/Shave ice";
	public static string Sound_shop_door_bell			 ="Sounds/Shop door bell";
	public static string Sound_slide_sight				 ="Sounds/Slide the sight";
	public static string Sound_smash					 	="Sounds/Smash";
	public static string Sound_soda_cup				   	="Sounds/Soda cup";
	public static string Sound_slushy_cup				="Sounds/Slushy cup";
	public static string Sound_smear_cream				=	"Sounds/Smear cream";
	public static string Sound_sparkle_pop_bonus		=	"Sounds/Sparkle Pop Bonus";
	public static string Sound_spill_corn_kernal		=	"Sounds/Spill corn kernal";
	public static string Sound_spoon					=	"Sounds/Spoon";
	public static string Sound_spoon_icecream			=	"Sounds/Spoon ice cream";
	public static string Sound_squeeze_chocolate_syrup	=	"Sounds/Squeeze chocalate syrup";
	public static string Sound_tool_slide_in_and_out	=	"Sounds/Tools slide in and out";
	public static string Sound_water_boiling			=	"Sounds/Water boiling";
	public static string Sound_water_drop				=	"Sounds/Water drop";
	public static string Sound_window_pop_up			=	"Sounds/Window pop up";


	//VO
	public static string Vo_ah_ha="VO/Ah ha";
	/// <summary>
	/// Each voice-over file name carries the spoken line, punctuation included. Editing the text
	/// points the field at a different file name.
	/// </summary>
	public static string Vo_beautiful="VO/Beautiful";
	public static string Vo_before_we_get_started="VO/Before we get started, please check all the food ingredients";
	public static string Vo_delicious="VO/Delicious";
	public static string Vo_dont_leave_out="VO/Dont leave out any of them";
	public static string Vo_dye_the_grated_cheese="VO/Dye the grated cheese with your favorite colors";
	public static string Vo_dye_the_marshmallow="VO/Dye the marshmallow mixture with your favorite colors";
	public static string Vo_Em_I_konw_what_I_want="VO/Emmmmm~~~ I know what I want";
	public static string Vo_fabulous="VO/Fabulous";
	public static string Vo_firstly_we_need="VO/Firstly, we need to cut 2 pieces of toasts";
	/// <summary>
	/// Among the pickers, Vo_good_job appears only in Great4_1 and Great4_2, and Vo_talented only
	/// in Great4_1 and Great4_3.
	/// </summary>
	public static string Vo_good_job="VO/Good job";
	public static string Vo_good="VO/Good";
	public static string Vo_great="VO/Great";
	public static string Vo_great_choice="VO/Great choice";
	public static string Vo_it_smells_so_good="VO/It smells sooooo good";
	public static string Vo_keep_stirring_until_its_even="VO/Keep stirring until its even! Be careful. Don't let it spill";
	public static string Vo_kids_laughing_2="VO/Kids Laughing 2";
	public static string Vo_lets_play="VO/Let's play";
	public static string Vo_lets_start_to_make="VO/Lets start to make a new flavor";
	public static string Vo_magic_marshmallow_wands="VO/Magic marshmallow wands";
	public static string Vo_magic_rainbow_foods="VO/Magic Rainbow Foods";
	public static string Vo_nice="VO/Nice";
	public static string Vo_now_butter_the_toasts="VO/Now, butter the toasts with a light layer";
	public static string Vo_now_lets_add_some_chocolate="VO/Now, let's add some chocolate syrup to the ice cream";
	public static string Vo_oh_yeah="VO/Oh yeah";
	public static string Vo_oh_yeah_a_new_flavor="VO/Oh yeah. A new flavor is unlocked";
	public static string Vo_oops_lets_try_again="VO/Oops! Let's try again. I believe you can do it";
	public static string Vo_oops_its_turned="VO/Oops. It's turned into ice blocks. Let's try again";
	public static string Vo_rainbow_grilled_cheese="VO/Rainbow grilled cheese";
	public static string Vo_rainbow_ice_cream_rolls="VO/Rainbow ice cream rolls";
	public static string Vo_rainbow_latte="VO/Rainbow Latte";
	public static string Vo_see_all_ice_cream_mixtures="VO/See all those lovely ice cream mixtures";
	public static string Vo_see_all_ice_cube_molds="VO/See all those lovely ice cube molds";
	public static string Vo_see_all_sticks="VO/See all those lovely sticks";
	public static string Vo_the_marshmallow_molds_are_so_cute="VO/The marshmallow molds are so cute";
	public static string Vo_then_choose_favorite_chocolate="VO/Then, choose your favorite chocolate to make 50 grams chocolate syrup";
	public static string Vo_then_lets_grate_50_grams_cheese="VO/Then, let's grate 50 grams cheese";
	public static string Vo_these_are_all_aingredients="VO/These are all the ingredients we need";
	public static string Vo_time_to_decorate="VO/Time to decorate";
	public static string Vo_uh="VO/Uh-huh";
	public static string Vo_unicorn_cotton_candy="VO/Unicorn cotton candy";
	public static string Vo_voila_cant_wait_to_try="VO/Voila cant wait to try";
	/// <summary>
	/// Among the pickers, only Great5_1 uses Vo_well_done.
	/// </summary>
	public static string Vo_well_done="VO/Well done";
	public static string Vo_welcome_to_land="VO/Wlecome to the rainbow magic land";
	public static string Vo_wow_so_many_flavors="VO/Wow so many flavors";
	public static string Vo_wow_the_colors="VO/Wow! The colors of the unicorn cotton candy are fantastic";
	public static string Vo_talented="VO/Wow! You are so talented";
	public static string Vo_you_just_trriggered="VO/You just trriggered the brilliant rainbow magic";
	public static string Vo_yummy="VO/Yummy";
	public static string Vo_yo_ho="VO/Yo Ho";
	public static string Vo_sweet = "VO/Sweet";

	/// <summary>
	/// Picks one of 13 paths, each with a 1/13 chance. The array is rebuilt on every call, so later
	/// changes to the fields take effect at once.
	/// </summary>
	public static string  Great1_1(){
		string [] soundList = new string[]{Vo_great_choice,
			Vo_great,
			Vo_nice,
			Vo_yummy,
			Vo_delicious,
			Sound_kids_laughing_2,
			Sound_kids_laughing_3,
			Vo_fabulous,
			Vo_good,
			Vo_oh_yeah,
			Vo_Em_I_konw_what_I_want,
			Vo_uh,
			Vo_ah_ha};
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
		// Length - 1 and stays inside the array.
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Same list as Great1_1 without Vo_yummy and Vo_delicious, leaving 11 entries at 1/11 each.
	/// </summary>
	public static string  Great1_2(){
		string[] soundList = new string[]{Vo_great_choice,
			Vo_great,
			Vo_nice, 
			Sound_kids_laughing_2,
			Sound_kids_laughing_3,
			Vo_fabulous,
			Vo_good,
			Vo_oh_yeah,
			Vo_Em_I_konw_what_I_want,
			Vo_uh,
			Vo_ah_ha};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// A short list of five. The trailing comma after the last entry adds no element.
	/// </summary>
	public static string  Great1_3(){
		string[] soundList = new string[]{Vo_great,
			Vo_ah_ha,
			Vo_uh,
			Vo_nice,
			Sound_kids_laughing_2,
			};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Twelve entries. Unlike the Great1 lists it has no laughter sounds, and it has Vo_talented
	/// and Vo_good_job in place of Vo_great_choice.
	/// </summary>
	public static string Great4_1(){
		string[] soundList = new string[]{Vo_talented,
			Vo_great,
			Vo_nice,
			Vo_fabulous,
			Vo_good_job,
			Vo_yummy,
			Vo_delicious,
			Vo_good,
			Vo_oh_yeah,
			Vo_Em_I_konw_what_I_want,
			Vo_uh,
			Vo_ah_ha};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Ten entries, all voice-over. This is Great4_1's list with Vo_great_choice in place of
	/// Vo_talented and without Vo_yummy and Vo_delicious.
	/// </summary>
	public static string Great4_2(){
		string[] soundList = new string[]{Vo_great_choice,
			Vo_great,
			Vo_nice,
			Vo_fabulous,
			Vo_good_job,
			Vo_good,
			Vo_oh_yeah,
			Vo_Em_I_konw_what_I_want,
			Vo_uh,
			Vo_ah_ha};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Twelve voice-over entries, the same set as Great4_1 with Vo_great_choice in place of
	/// Vo_good_job.
	/// </summary>
	public static string Great4_3(){
		string[] soundList = new string[]{Vo_great_choice,
			Vo_great,
			Vo_nice,
			Vo_fabulous,
			Vo_yummy,
			Vo_delicious,
			Vo_talented,
			Vo_good,
			Vo_oh_yeah,
			Vo_Em_I_konw_what_I_want,
			Vo_uh,
			Vo_ah_ha};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Great1_1's 13 entries plus Vo_well_done, so each of the 14 has a 1/14 chance.
	/// </summary>
	public static string  Great5_1(){
		string [] soundList = new string[]{Vo_great_choice,
			Vo_great,
			Vo_nice,
			Vo_yummy,
			Vo_delicious,
			Sound_kids_laughing_2,
			Sound_kids_laughing_3,
			Vo_fabulous,
			Vo_good,
			Vo_well_done,
			Vo_oh_yeah,
			Vo_Em_I_konw_what_I_want,
			Vo_uh,
			Vo_ah_ha};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Four entries, each picked with a 1/4 chance.
	/// </summary>
	public static string Great5_2(){
		string [] soundList = new string[]{Vo_oh_yeah,
			Vo_great,
			Vo_nice,
			Vo_fabulous
		};
		int randomIndex = Random.Range(0, soundList.Length);
		return soundList [randomIndex];	
	}

	/// <summary>
	/// Returns one of the three loading paths, chosen the same uniform way as the Great pickers.
	/// </summary>
	public static string LoadingSound(){
		string[] soundList=new string[]{Sound_loading1,Sound_loading2,Sound_loading3};
		int randomIndex=Random.Range (0,soundList.Length);
		return soundList [randomIndex];
	}
}
