/*
 * Holds a fixed, statically initialised catalogue of promotion entries, each built by passing a
 * lambda to PromotionItem.ItemWithAction that sets fields on the item. The values are set once,
 * when the class is first used. The canShow and btn1Delegate lambdas run later and read or change
 * live GameManager and AudioManager state at that moment. Several button delegates fill in
 * matchSettings and then load the "Game" scene directly, while others move the menu to another
 * screen.
 */
using UnityEngine;
using System;
using System.Text;

using Utils;

namespace Utils
{
    public class PromotionData
    {			
        /// <summary>
        /// Ids are unique but not in ascending order (…11, 12, 13, 14, 7, 15, 16), so code must
        /// look entries up by id, not by array position.
        /// </summary>
        public static PromotionItem[] PromotionItems = new PromotionItem[] {
			PromotionItem.ItemWithAction(i => {
				i.id = 1;
				i.textKeys = new string[] {"hello"};
				i.dismissable = true;
				i.priority = 0;
			}),
			
			PromotionItem.ItemWithAction(i => {
                i.id = 2;
                i.textKeys = new string[] {"watch_cool_replay"};
                i.priority = 50;
				i.minShowDelay = 5f;
                // The video request asks for up to 20 replays from the past week, sorted by likes,
                // with no special content filter.
                i.video = ReplayVideoRequest.RequestWithAction(r => {
                    r.sortElement = ReplayVideoRequest.SortElement.Likes;
                    r.limit = 20;
                    r.sinceDateType = ReplayVideoRequest.SinceDateType.Week;
                    r.specialContentType = ReplayVideoRequest.SpecialContentType.None;
                });
	            i.canShow = (() => {return true;});
			}),
			
            PromotionItem.ItemWithAction(i => {
                i.id = 4;
                i.textKeys = new string[] {"win_prizes_in_casino"};
                i.priority = 50;
                i.minShowDelay = 10f;
                i.btn1TextKey = "";
                i.btn1Delegate = (menu =>
                {
                    menu.TransitionToNextScreen(Menus.Casino);
                });
                i.canShow = (() => {
                    GameManager g = SingletonBase<GameManager>.Instance;
                    // Shown only when the player has at least 1000 coins and owns fewer cars plus
                    // levels than there are locked slot-machine cars, levels and helmets combined.
                    // For example, 6 owned against 10 locked shows it, while 10 owned against 10
                    // locked hides it.
                    int myItemsCount = g.PlayerData.openCarIds.Count + g.PlayerData.openLevelIds.Count;
                    int lockedSlotMachineItemsCount = g.GetLockedItems(ItemType.Car, UnlockedBy.SlotMachine).Count + g.GetLockedItems(ItemType.Level, UnlockedBy.SlotMachine).Count + g.GetLockedItems(ItemType.Helmet, UnlockedBy.SlotMachine).Count;
                    if(g.PlayerData.coins >= 1000 && myItemsCount < lockedSlotMachineItemsCount)
                        return true;
                    return false;
                });
			}),
			
            PromotionItem.ItemWithAction(i => {
                i.id = 6;
                i.textKeys = new string[] {"watch_best_replays"};
                i.priority = 1000;
                i.minTimeBetweenShows = 604800f; // seconds in a week
                // Requests at most 5 month-old replays of the best-replays kind, sorted by
                // creation date.
                i.video = ReplayVideoRequest.RequestWithAction(r => {
                    r.sortElement = ReplayVideoRequest.SortElement.CreatedAt;
                    r.limit = 5;
                    r.sinceDateType = ReplayVideoRequest.SinceDateType.Month;
                    r.specialContentType = ReplayVideoRequest.SpecialContentType.BestReplays;
                });
	            // This canShow is not a pure check. It reads the item's already loaded video and
	            // rewrites promotionItemDescriptionReplaceStrings, so the text substitution is
	            // only current after canShow has run.
	            i.canShow = (() =>
                {
                    string vTitle = i.loadedVideo.title;
                    StringBuilder sb = new StringBuilder();
                    // Keeps only the digit characters of the title in order, so a title like "Top
                    // 5 of week 12" yields "512".
                    for (int j = 0; j < vTitle.Length; j++)
                         if (Char.IsDigit(vTitle[j]))
                            sb.Append(vTitle[j]);
                    i.promotionItemDescriptionReplaceStrings = new string[] {sb.ToString()};
                    return true;
				});
			}),
			
			PromotionItem.ItemWithAction(i => {
                i.id = 9;
                i.textKeys = new string[] {"play_todays_superstar_mission"};
                i.priority = 500;
                i.minTimeBetweenShows = 86400f; // seconds in a day
                i.btn1TextKey = "";
                i.btn1Delegate = (menu =>
				{
					menu.TransitionToNextScreen(Menus.SuperstarStadium);
				});
	            i.canShow = (() => {
                    GameManager g = SingletonBase<GameManager>.Instance;
                    // Looks up the daily mission for the server or device time and keeps the item
                    // eligible until that mission is marked completed.
                    return !g.GetDailyMission(g.GetServerOrDeviceTime()).completed;
				});
			}),

            PromotionItem.ItemWithAction (i => {
                i.id = 11;
                i.textKeys = new string[] {"x_is_waiting_for_you"};
                i.priority = 50;
                i.minShowDelay = 10f;
                // Supplies the value substituted into the shared "x_is_waiting_for_you" text,
                // which entry 14 also uses with a different value.
                i.promotionItemDescriptionReplaceStrings = new string[] {"soccer"};
                i.btn1TextKey = "";
                i.btn1Delegate = (menu =>
                {
                    // Sets up a football match by clearing both scores and any current mission,
                    // and turning demo mode off, before loading the scene.
                    SingletonBase<GameManager>.Instance.selectedGameMode = GameMode.Football;
                    SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
                    SingletonBase<GameManager>.Instance.footballScore1 = 0;
                    SingletonBase<GameManager>.Instance.footballScore2 = 0;
                    SingletonBase<GameManager>.Instance.currentMission = null;
                    SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;
                    int[] stadiums = new int[] {};
                    if (stadiums.Length > 0)
                    {
                        int randomStadiumIdx = UnityEngine.Random.Range(0, stadiums.Length);
                        SingletonBase<GameManager>.Instance.matchSettings.level = stadiums[randomStadiumIdx];
                    }
                    // Unity's integer Random.Range excludes its upper bound, so each player
                    // independently gets a helmet index from 940 to 965 inclusive.
                    int player1randomHelmetIndex = UnityEngine.Random.Range(940, 966);
                    int player2randomHelmetIndex = UnityEngine.Random.Range(940, 966);
                    SingletonBase<GameManager>.Instance.matchSettings.p1Helmet = player1randomHelmetIndex;
                    SingletonBase<GameManager>.Instance.matchSettings.p2Helmet = player2randomHelmetIndex;
                    SingletonBase<GameManager>.Instance.matchSettings.gameMode = GameMode.Football;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                    // LoadScene completes on a later frame, so this assignment runs before the
                    // scene switch takes effect.
                    SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
                });
                i.canShow = (() => {
                    return true;
                });
            }),
			
			PromotionItem.ItemWithAction(i => {
                i.id = 12;
                i.textKeys = new string[] {"start_here"};
                // Entries 12, 13, 14, 7 and 15 carry descending priorities from 10100 to 10096.
                // All but entry 12 set minIndex from 1 to 4, and each one sets maxViewCount to 1.
                i.priority = 10100;
                i.maxViewCount = 1;
                i.btn1TextKey = "";
                i.btn1Delegate = (menu =>
				{
				   // Resets a Classic match to default cars, helmets and level 0, with player 2
				   // controlled by AI, then loads the game scene.
				   SingletonBase<GameManager>.Instance.selectedGameMode = GameMode.Classic;
                    SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
                    SingletonBase<GameManager>.Instance.currentMission = null;
                    SingletonBase<GameManager>.Instance.matchSettings.p1Car = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p2Car = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p2AIOn = true;
                    SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;
                    SingletonBase<GameManager>.Instance.matchSettings.level = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p1Helmet = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p2Helmet = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.gameMode = GameMode.Classic;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
				});
	            i.canShow = (() => {
                    // Eligibility rests only on the FirstRun flag. maxViewCount limits it to one
                    // viewing in addition to that.
                    return SingletonBase<GameManager>.Instance.FirstRun;
				});
			}),
			
			PromotionItem.ItemWithAction(i => {
			    i.id = 13;
			    i.textKeys = new string[] { "win_prizes_in_casino" };
			    i.priority = 10099;
                i.maxViewCount = 1;
				i.minIndex = 1;
                i.btn1TextKey = "";
				i.btn1Delegate = (menu) =>
				{
					menu.TransitionToNextScreen(Menus.Casino);
				};
				i.canShow = () =>
				{
                    // Requires at least 1000 coins and no more than 16 owned cars plus levels
                    // combined. For example, 10 cars and 6 levels qualifies, and 10 and 7 does
                    // not.
                    if ( SingletonBase<GameManager>.Instance.PlayerData.coins >= 1000 &&
                         SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count + SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Count <= 16) 
					    return true;
					return false;
				};
			}),
			
			PromotionItem.ItemWithAction(i => {
			    i.id = 14;
			    i.textKeys = new string[] { "x_is_waiting_for_you" };
				// Fills the shared placeholder text with a different value than entry 11.
				i.promotionItemDescriptionReplaceStrings = new string[] { "kot_mode" };
			    i.priority = 10098;
                i.maxViewCount = 1;
				i.minIndex = 2;
                i.btn1TextKey = "";
				i.btn1Delegate = (menu) =>
				{
                    // Uses the same match defaults as the Classic entry but with GameMode.Koth
                    // selected and set in matchSettings.
                    SingletonBase<GameManager>.Instance.selectedGameMode = GameMode.Koth;
                    SingletonBase<AudioManager>.Instance.ChangeMusic(SingletonBase<AudioManager>.Instance.basicMusicFile);
                    SingletonBase<GameManager>.Instance.currentMission = null;
                    SingletonBase<GameManager>.Instance.matchSettings.p1Car = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p2Car = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p2AIOn = true;
                    SingletonBase<GameManager>.Instance.matchSettings.demoMode = false;
                    SingletonBase<GameManager>.Instance.matchSettings.level = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p1Helmet = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.p2Helmet = 0;
                    SingletonBase<GameManager>.Instance.matchSettings.gameMode = GameMode.Koth; 
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
                    SingletonBase<GameManager>.Instance.activeScene = Scenes.Main;
				};
				i.canShow = () =>
				{
                    // Stays eligible only while the player's single-player Koth game count is zero
                    // or below.
                    if (SingletonBase<GameManager>.Instance.PlayerData.statistics.GamesPlayed1PKot <= 0) 
					    return true;
					return false;
				};
			}),
			
			PromotionItem.ItemWithAction(i => {
			    i.id = 7;
			    i.textKeys = new string[] { "explore_and_complete_missions" };
			    i.priority = 10097;
                i.maxViewCount = 1;
				i.minIndex = 3;
                i.btn1TextKey = "";
				i.btn1Delegate = (menu) =>
				{
					menu.TransitionToNextScreen(Menus.MissionMenu);
				};
				i.canShow = () =>
				{
				    return true;
				};
			}),
			
			PromotionItem.ItemWithAction(i => {
			    i.id = 15;
			    i.textKeys = new string[] { "like_on_facebook" };
			    i.priority = 10096;
                i.maxViewCount = 1;
				i.minIndex = 4;
				i.canShow = () =>
				{
				    return true;
				};
                i.btn1TextKey = "";
				i.btn1Delegate = (menu) =>
				{
                    // Opens the profile in the installed native app when its Android package is
                    // found, and otherwise falls back to the web address.
                    if (AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
                        Application.OpenURL("fb://profile/100000000000000");
                    else
                        Application.OpenURL("http://www.facebook.com/ExampleGamePage");	
						
					// The link is opened first in every case. The item is dismissed afterwards
					// only when fbLikeRewardReclaimed is not true, and the early return skips
					// DismissPromotionItem entirely.
					GameManager g = SingletonBase<GameManager>.Instance;
		            if(g.PlayerData.fbLikeRewardReclaimed == true) return;
					
					SingletonBase<GameManager>.Instance.PromotionManager.DismissPromotionItem();
				};
			}),
			
			PromotionItem.ItemWithAction(i => {
			    i.id = 16;
			    i.textKeys = new string[] { "play_new_alien_soccer_missions" };
			    // Has the same priority value as entry 6 and is limited to one viewing with no
			    // other condition.
			    i.priority = 1000;
                i.maxViewCount = 1;
                i.btn1TextKey = "";
				i.btn1Delegate = (menu) =>
				{
					menu.TransitionToNextScreen(Menus.SuperstarStadium);
				};
				i.canShow = () =>
				{
				    return true;
				};
			})
		};
    }
}
