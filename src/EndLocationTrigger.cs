/*
 * Scores a finished location once the Player reaches this trigger and fills the sibling EndScore
 * panel. In the tutorial, the tutorial counter decides between a return-to-menu timer and
 * advancing the stage. Otherwise the current quest type selects the rows, payout and stars. The
 * payout goes to the "Income" pref, and achievements and leaderboards are updated along the way.
 */
using UnityEngine;

public class EndLocationTrigger : MonoBehaviour {

	bool used;
	/// <summary>
	/// Set by any NPC entry, including one after the Player, but it is read only when the Player
	/// arrives.
	/// </summary>
	bool NPCfinished;
	
	EndScore endScore;
	
	void Start () {
		endScore = GetComponent<EndScore>();
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if(!used && other.gameObject.CompareTag("Player"))
		{
			used = true;
			CheckResults();
		}
		// An NPC arriving before the Player cancels the beat-NPC bonus in the Flags scoring.
		if(!NPCfinished && other.gameObject.CompareTag("NPC")) NPCfinished = true;
	}
	
	/// <summary>
	/// Reads counters from CursorController.best after EndOfLocationSettings runs, then enables
	/// endScore and writes its name/value rows. Only the tutorial branches add money to
	/// Base.profile; the quest branches store their sum in the "Income" pref.
	/// </summary>
	void CheckResults()
	{
		CursorController cursor = CursorController.cursorController;
		cursor.EndOfLocationSettings();
		int sum = 0;
		if(Loder.info.tutorial > 0)
		{
			if(Loder.info.tutorial == 1)
			{
				// Stage 1 needs 8 of 9 pickups. Below that, a 5-second timer returns to the menu,
				// and the stage is not advanced.
				if(cursor.best.tutCounter < 8)
				{
					cursor.StartToMenuTimer(Base.texts[57],5f);
				}
				else
				{			
					Loder.info.tutorial += 1;
					PlayerPrefs.SetInt("tutorial",Loder.info.tutorial);
					SoundsController.sounder.PlaySexSound("joy",10);
					endScore.enabled = true;
					endScore._PropName_1 = Base.texts[58];
					endScore._PropValue_1 = cursor.best.tutCounter;
					endScore._PropName_2 = Base.texts[59];
					endScore._PropValue_2 = 9;
					endScore._PropName_3 = Base.texts[60];
					endScore._PropValue_3 = 8;
					endScore._endMessage = Base.texts[61];
					endScore._PropName_4 = Base.texts[75];
					sum = 200;
					endScore._PropValue_4 = sum;
					// Only a perfect 9 gives 5 stars, so a pass with 8 gives 3.
					if(cursor.best.tutCounter == 9)	endScore.startsQty = 5;
					else endScore.startsQty = 3;
					Base.profile.money += sum;
				}
			}
			else if(Loder.info.tutorial == 2)
			{					
				// Stage 2 passes with 3 of 4; a perfect 4 gives 5 stars.
				if(cursor.best.tutCounter < 3)
				{
					cursor.StartToMenuTimer(Base.texts[62],5f);
				}			
				else
				{				
					Loder.info.tutorial += 1;
					PlayerPrefs.SetInt("tutorial",Loder.info.tutorial);
					SoundsController.sounder.PlaySexSound("joy",10);
					endScore.enabled = true;
					endScore._PropName_1 = Base.texts[63];
					endScore._PropValue_1 = cursor.best.tutCounter;
					endScore._PropName_2 = Base.texts[64];
					endScore._PropValue_2 = 4;
					endScore._PropName_3 = Base.texts[60];
					endScore._PropValue_3 = 3;
					endScore._PropName_4 = Base.texts[75];
					sum = 200;
					endScore._PropValue_4 = sum;
					endScore._endMessage = Base.texts[65];
					if(cursor.best.tutCounter == 4) endScore.startsQty = 5;
					else endScore.startsQty = 3;
					Base.profile.money += sum;
				}
			}
			else
			{
				// Any tutorial value other than 1 or 2 lands here, needing 5 of 6, and a pass also
				// sets the "flank" pref to 1.
				if(cursor.best.tutCounter < 5)
				{
					cursor.StartToMenuTimer(Base.texts[66],5f);
				}				
				else
				{		
					Loder.info.tutorial += 1;
					PlayerPrefs.SetInt("tutorial",Loder.info.tutorial);
					PlayerPrefs.SetInt("flank",1);
				
					endScore.enabled = true;
					SoundsController.sounder.PlaySexSound("joy",10);
					endScore._PropName_1 = Base.texts[67];
					endScore._PropValue_1 = cursor.best.tutCounter;
					endScore._PropName_2 = Base.texts[68];
					endScore._PropValue_2 = 6;
					endScore._PropName_3 = Base.texts[60];
					endScore._PropValue_3 = 5;
					endScore._PropName_4 = Base.texts[75];
					sum = 200;
					endScore._PropValue_4 = sum;
					endScore._endMessage = Base.texts[69];
					if(cursor.best.tutCounter == 6) endScore.startsQty = 5;
					else endScore.startsQty = 3;
					Base.profile.money += sum;
				}
				// This sits outside the pass check, so the tutorial achievement unlocks even on a
				// failed final stage.
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TUTORIAL");
			}
		}
		else
		{
			SoundsController.sounder.PlaySexSound("joy",10);
			// Board damage is saved before any quest-specific scoring.
			PlayerPrefs.SetInt("Damag", (int)cursor.best.boardDamag);
			endScore.enabled = true;
			endScore._endMessage = Base.texts[70];
			Base.profile.totalLevelFinished += 1;
			
			// ACHIVEMENTS/EVENT UPDATE
			ShowAdOnStart.AddToEvent("EVENT_ID_LEVEL_FINISHED",1);
		
			if(Loder.info.quest == Loder.Quests.Flags)
			{
				// END LOCATION SCORE
				endScore._PropName_1 = Base.texts[71];
				endScore._PropValue_1 = Loder.info.pointTotal;
				endScore._PropName_2 = Base.texts[72];
				endScore._PropValue_2 = (int)cursor.best.pointsPassed;
				endScore._PropName_3 = Base.texts[73];
				endScore._PropValue_3 = cursor.best.pointPersent;
				endScore._PropName_4 = Base.texts[74];
				endScore._PropValue_4 = cursor.best.penalty;
				// Payout is 5 per percent minus 20 per penalty, clamped to 0–1000. For example,
				// 85% with 2 penalties gives 425 − 40 = 385.
				sum = Mathf.Clamp(
					cursor.best.pointPersent * 5 - cursor.best.penalty * 20,
					0,1000);
				// The 500 bonus is added after the clamp, so 95% with no penalties gives 475 + 500
				// = 975.
				if(Loder.info.NPCload && !NPCfinished && cursor.best.pointPersent > 90)
				{
					endScore._PropName_5 = Base.texts[75] + Base.texts[53];
					sum += 500;
					if(Base.profile.currentSkin != 3)
					{
						ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_BEAT_NPC");
					}
				}
				else 
					endScore._PropName_5 = Base.texts[75];
				
				endScore._PropValue_5 = sum;
					
				endScore._PropName_6 = Base.texts[76];
				endScore._PropValue_6 = (int)cursor.best.boardDamag;
				endScore._endMessage = Base.texts[77];
				// Integer division gives one star per full 20%: 85% gives 4 and 100% gives 5.
				endScore.startsQty = cursor.best.pointPersent/20;
				
				PlayerPrefs.SetInt("Income",sum);
				if(cursor.best.pointPersent == 100)
				{
					ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_ALL_FLAGS");
				}
			}
			else if(Loder.info.quest == Loder.Quests.Deposit)
			{
				// Each time is split into minutes and seconds: 125.7 s is truncated to 125 and
				// shown as "02:05".
				int m = (int)cursor.best.flankTime / 60;
				int s = (int)cursor.best.flankTime % 60;				
				string time = string.Format("{0:00}:{1:00}", m, s);	
					m = (int)cursor.best.timeFly / 60;
					s = (int)cursor.best.timeFly % 60;				
				string timeFly = string.Format("{0:00}:{1:00}", m, s);
					m = (int)cursor.best.timeTurn / 60;
					s = (int)cursor.best.timeTurn % 60;				
				string timeTurn = string.Format("{0:00}:{1:00}", m, s);
				
				//Deposit
				endScore._PropName_1 = Base.texts[78];
				endScore._PropString_1 = time;
				endScore._PropName_2 = Base.texts[79];
				endScore._PropString_2 = timeFly;
				endScore._PropName_3 = Base.texts[80];
				endScore._PropString_3 = timeTurn;
				endScore._PropName_4 = Base.texts[74];
				endScore._PropValue_4 = cursor.best.penalty;
				endScore._PropName_5 = Base.texts[75];
				// Collected deposit minus 10 per penalty, within 0–1000. For example, a deposit of
				// 300 with 5 penalties gives 250.
				sum = Mathf.Clamp((int)cursor.best.deposit - (cursor.best.penalty * 10), 0,1000);
				endScore._PropValue_5 = sum;
				endScore._PropName_6 = Base.texts[76];
				endScore._PropValue_6 = (int)cursor.best.boardDamag;
				endScore._endMessage = Base.texts[81];
				// Stars come from the raw deposit with no clamp, so a deposit of 90 gives 4.
				endScore.startsQty = (int)(cursor.best.deposit / 20f);
				
				PlayerPrefs.SetInt("Income",sum);
				if(sum > 400)
				{
					ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_DEPOSIT");
				}
				
			}
			else if(Loder.info.quest == Loder.Quests.Cups)
			{
				// END LOCATION SCORE
				
				endScore._PropName_1 = Base.texts[82];
				endScore._PropValue_1 = Loder.info.cupsTotal;
				endScore._PropName_2 = Base.texts[83];
				endScore._PropValue_2 = cursor.best.cupsPassed;
				endScore._PropName_3 = Base.texts[74];
				endScore._PropValue_3 = cursor.best.penalty;
				endScore._PropName_4 = Base.texts[75];
				// 200 per cup minus 20 per penalty, capped at 5000. For example, 7 cups and 3
				// penalties give 1340.
				sum = Mathf.Clamp((cursor.best.cupsPassed * 200) - (cursor.best.penalty * 20),0,5000);
				endScore._PropValue_4 = sum;
				endScore._PropName_5 = Base.texts[76];
				endScore._PropValue_5 = (int)cursor.best.boardDamag;
				endScore._endMessage = Base.texts[84];
				// One star per three cups, at most 5: 7 cups give 2.
				endScore.startsQty = Mathf.Clamp( cursor.best.cupsPassed/3,0,5);				
				PlayerPrefs.SetInt("Income",sum);
				
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_CUPS");
			}
			else if(Loder.info.quest == Loder.Quests.Jumps)
			{
				// END LOCATION SCORE				
				endScore._PropName_1 = Base.texts[85];
				endScore._PropValue_1 = Loder.info.cupsTotal;
				endScore._PropName_2 = Base.texts[86];
				endScore._PropValue_2 = cursor.best.cupsPassed;
				endScore._PropName_3 = Base.texts[74];
				endScore._PropValue_3 = cursor.best.penalty;
				endScore._PropName_4 = Base.texts[75];
				// Jumps pay 150 each, with the same penalty and cap as cups.
				sum = Mathf.Clamp((cursor.best.cupsPassed * 150) - (cursor.best.penalty * 20),0,5000);
				endScore._PropValue_4 = sum;
				endScore._PropName_5 = Base.texts[76];
				endScore._PropValue_5 = (int)cursor.best.boardDamag;
				endScore._endMessage = Base.texts[87];
				endScore.startsQty = Mathf.Clamp( cursor.best.cupsPassed/3,0,5);
				PlayerPrefs.SetInt("Income",sum);
				
				// cupsTotal/4 is integer division, so with 10 jumps the rider needs at least 3.
				if(cursor.best.cupsPassed > Loder.info.cupsTotal/4)
				{
					ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_JUMPS");
				}
			}
			else if(Loder.info.quest == Loder.Quests.Time)
			{
				int m = (int)cursor.best.flankTime / 60;
				int s = (int)cursor.best.flankTime % 60;				
				string time = string.Format("{0:00}:{1:00}", m, s);	
				string bestTime = Base.texts[106];
				float bestsec = 0f;
				int timeDiff;
				
				// GET RECORDS and ACHIEVMENTS FOR THIS LOCATION ===============
				if(Base.profile.locTimes.ContainsKey(Loder.info.location))
				{		
					bestsec = (float)Base.profile.locTimes[Loder.info.location];
						m = (int)bestsec / 60;
						s = (int)bestsec % 60;								
					bestTime = string.Format("{0:00}:{1:00}", m, s);
					// Whole seconds gained over the record, negative when slower. Stars are
					// timeDiff / 2 within 0–5, so 4.6 s faster gives 4 and then 2 stars. A first
					// run fixes timeDiff at 10, which gives 5 stars.
					timeDiff = (int)(bestsec - cursor.best.flankTime);
					// Only a strictly faster run replaces the stored record and pays the 1000
					// base; an equal or slower run pays from 200.
					if(cursor.best.flankTime < bestsec)
					{
						sum = Mathf.Clamp((1000 - cursor.best.penalty * 5),0,10000);
						Base.profile.locTimes[Loder.info.location] = cursor.best.flankTime; 
									// NEW RECORD time
						ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_TIME_RECORD");
					}
					else
					{
						sum = Mathf.Clamp((200 - cursor.best.penalty * 5),0,1000);
					}
				}
				else
				{
					// A first run stores its time as the record and uses the 1000 base, clamped to
					// 1000.
					Base.profile.locTimes.Add(Loder.info.location,cursor.best.flankTime);
					bestsec = cursor.best.flankTime;
					timeDiff = 10;
					sum = Mathf.Clamp((1000 - cursor.best.penalty * 5),0,1000);
				}
				
				// Leaderboards take milliseconds, so 83.4 s is submitted as 83400; only locations
				// 1–3 submit.
				if(Loder.info.location == 1) 
				{
					ShowAdOnStart.AddLiderboard((long)(cursor.best.flankTime*1000),"LEADERBOARD_ID_LOCATION_1");
				}
				else if(Loder.info.location == 2) 
				{
					ShowAdOnStart.AddLiderboard((long)(cursor.best.flankTime*1000),"LEADERBOARD_ID_LOCATION_2");
				}
				else if(Loder.info.location == 3) 
				{
					ShowAdOnStart.AddLiderboard((long)(cursor.best.flankTime*1000),"LEADERBOARD_ID_LOCATION_3");
				}
				
				endScore._PropName_1 = Base.texts[88];
				endScore._PropString_1 = time;
				endScore._PropName_2 = Base.texts[89];
				endScore._PropString_2 = bestTime;
				endScore._PropName_3 = Base.texts[90];
				endScore._PropValue_3 = timeDiff;
				endScore._PropName_4 = Base.texts[74];
				endScore._PropValue_4 = cursor.best.penalty;
				endScore._PropName_5 = Base.texts[75];
				endScore._PropValue_5 = sum;
				endScore._PropName_6 = Base.texts[76];
				endScore._PropValue_6 = (int)cursor.best.boardDamag;
				endScore._endMessage = Base.texts[91];
				endScore.startsQty = Mathf.Clamp(timeDiff/2,0,5);
				PlayerPrefs.SetInt("Income",sum);
			}
			else if(Loder.info.quest == Loder.Quests.Avalanche)
			{
				int m = (int)cursor.best.flankTime / 60;
				int s = (int)cursor.best.flankTime % 60;				
				string time = string.Format("{0:00}:{1:00}", m, s);	
				
				endScore._PropName_1 = Base.texts[78];
				endScore._PropString_1 = time;
				endScore._PropName_2 = Base.texts[75];
				// Payout is 1200 minus 20 per penalty. Stars are computed from best.deposit as in
				// the Deposit branch.
				sum = Mathf.Clamp((1200 - cursor.best.penalty * 20),0,10000);
				endScore._PropValue_2 = sum;
				endScore._PropName_3 = Base.texts[76];
				endScore._PropValue_3 = (int)cursor.best.boardDamag;
				endScore._endMessage = Base.texts[92];
				endScore.startsQty = (int)(cursor.best.deposit / 20f);
				PlayerPrefs.SetInt("Income",sum);
				ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_AVALANCHE");
			}
			// ACHIVMENTS ===================
			if(cursor.best.penalty == 0) ShowAdOnStart.UnlockAchive("ACHIEVEMENT_ID_NO_PENALTY");
			// Every finished non-tutorial run pushes the running total of finished levels.
			ShowAdOnStart.AddLiderboard(Base.profile.totalLevelFinished,"LEADERBOARD_ID_LEVELS_FINISHED");  
			// add total score for most level finished
		}
		// Repeat scoring is blocked by used, not by this, because Unity still delivers trigger
		// messages to disabled behaviours.
		enabled = false;
	}
}
