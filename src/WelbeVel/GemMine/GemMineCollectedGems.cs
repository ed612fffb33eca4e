/*
 * Keeps two saved counters, collected gems and collected rewards, in static fields that are read
 * from SecurePlayerPrefs the first time either property is used. The add and subtract methods
 * change a counter through its property, write it back and raise that counter's update action.
 * Unlock thresholds rise in even steps of 35 gems from 40.
 */
using System;
using UnityEngine;

namespace WelbeVel.GemMine
{

	public static class GemMineCollectedGems
	{
		public static int CollectedGems {
			get{
				Load ();
				return _collectedGems;
			}
			set{
				Load( );
				_collectedGems = value;
			}
		}

		public static int CollectedRewards {
			get{
				Load ();
				return _collectedRewards;
			}
			set{
				Load( );
				_collectedRewards = value;
			}
		}

		public static Action OnCollectedGemsUpdate;
		static int _collectedGems;

		public static Action OnCollectedRewardsUpdate;
		static int _collectedRewards;

		static bool loaded;
		public static void AddCollectedGem( int amount )
		{
			CollectedGems += amount;
			// Clamping after the setter means subtracting more than is held, or adding a negative
			// amount, stores 0 rather than a negative count.
			_collectedGems = Mathf.Max (_collectedGems, 0);
			SecurePlayerPrefs.SetInt( "CollectedGems" , _collectedGems );

			if( OnCollectedGemsUpdate != null )
				OnCollectedGemsUpdate( );
		}

		public static void SubtractCollectedGem( int amount )
		{
			CollectedGems -= amount;
			_collectedGems = Mathf.Max (_collectedGems, 0);
			SecurePlayerPrefs.SetInt( "CollectedGems" , _collectedGems );
			
			if( OnCollectedGemsUpdate != null )
				OnCollectedGemsUpdate( );
		}

		public static void AddCollectedReward( int amount )
		{
			CollectedRewards += amount;
			SecurePlayerPrefs.SetInt( "CollectedRewards" , _collectedRewards );

			if( OnCollectedRewardsUpdate != null )
				OnCollectedRewardsUpdate( );
		}

		static void Load()
		{
			if (loaded)
				return;

			// The flag is set before reading, so later property access skips the stored values and
			// keeps the in-memory counts.
			loaded = true;

			_collectedGems = SecurePlayerPrefs.GetInt ("CollectedGems" , 0 );
			_collectedRewards = SecurePlayerPrefs.GetInt ("CollectedRewards" , 0 );
		}

		public static bool CanUnlock( int index )
		{
			return CollectedGems >= GetRequiredGems( index );
		}

		public static int GetNextRequiredGems( int gemValue )
		{
			// Example: gemValue 60 gives offset 20 and index ceil(0.57)=1, so the target is 75;
			// gemValue 75 gives index 1 and the target equals it, so 110 is returned. Results are
			// capped at the index-3 threshold of 145.
			int offset = gemValue - 40;
			int index = Mathf.CeilToInt( offset / 35f );

			int max = GetRequiredGems( 3 );
			int target = Mathf.Min( GetRequiredGems( index ) , max );

			if( gemValue == target )
			{
				return Mathf.Min( GetRequiredGems( index + 1 )  , max );
			}

			return target;
		}

		public static int GetRequiredGems( int index )
		{
			// Negative indices count as 0, so the smallest threshold is 40.
			return 40 + ( Mathf.Max( index , 0 ) * 35 );
		}
	}
}
