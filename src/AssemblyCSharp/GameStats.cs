/*
 * Holds the score state, loaded from saved data, and turns deliveries and broken pallets into
 * points. updateSkillLevel derives skillLevel and pointsMultip from palletsDelivered and must run
 * after that count changes.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class GameStats
	{
		public int palletsDelivered;
		public int points;
		public int skillLevel;
		public int pointsMultip;
		
		public static int POINTS_BASE = 100;
		public static int POINTS_TIME_BONUS = 100;
		public static int POINTS_DESTROYED_PALLET = 200;
		public static int PALLETS_PER_LEVEL = 10;

		public GameStats ()
		{
			points = Persistent.getInstance().getPoints();
			palletsDelivered = Persistent.getInstance().getPalletsDelivered();
			updateSkillLevel();
		}
	
		/// <summary>
		/// With 12 delivered the multiplier is 2, so base is 200; age 30 gives clamp(70, 0, 50) =
		/// 50, times 2 = 100; damage 10 costs 40; the award is 260. The time bonus only drops once
		/// age exceeds 50. The panel receives the unmultiplied base.
		/// </summary>
		public void AwardPoints(Pallet pallet, GameObject panel){
			updateSkillLevel();
			
			//base points for a delivery
			int awarded = POINTS_BASE * pointsMultip;
			
			//points for delvering within bonus time
			int timeBonus = Mathf.Clamp(POINTS_TIME_BONUS - (int)pallet.age, 0, POINTS_TIME_BONUS/2) * pointsMultip;
			
			//Points loss for pallet damage
			int damageLoss = pallet.damage * 2 * pointsMultip;
			
			awarded += timeBonus;
			awarded -= damageLoss;
			
			points += awarded;
			
			panel.GetComponent<DeliveredPanel>().setValues(POINTS_BASE, timeBonus, damageLoss, awarded);
		}
	
		/// <summary>
		/// The multiplier rises by one every 10 deliveries: 0 to 9 give 1, 10 to 19 give 2.
		/// </summary>
		public void updateSkillLevel(){
			skillLevel = palletsDelivered;
		
			pointsMultip = (palletsDelivered / PALLETS_PER_LEVEL) + 1;
		}
	
		public void onPalletBroken(Pallet pallet){
			// A broken pallet costs 200 points, but the score never drops below zero.
			points -= POINTS_DESTROYED_PALLET;
			if(points < 0){
				points = 0;
			}
		}
	}

}
