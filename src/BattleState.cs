/*
 * Tracks a battle's running counters and changes them only through SendEvent, which picks a case
 * by the Event value. Most counters grow by one per event up to a fixed cap. Update is meant to
 * run once per tick to count down the join timer, and it drops the join level to 0 when the timer
 * expires.
 */
namespace VelvaDex
{
	public class BattleState
	{
		public enum Event
		{
			None,
			Initialize,
			Attack,
			AutoAttack,
			Power,
			Combo,
			BattleJoin,
			AbilityPoint,
			UseAvilityPoint,
		}
		
		private int _damage = 0;
		private int _power = 0;
		private int _combo = 0;
		private int _autoAttack = 0;
		private int _abilityPoint = 0;
		
		private int _battleJoin = 0;
		private int _battleJoinCount = 0;
		
		public int damage
		{
			get { return _damage; }
			set { _damage = value; }
		}
		
		public int power
		{
			get { return _power; }
			set { _power = value; }
		}
		
		public int combo
		{
			get { return _combo; }
			set { _combo = value; }
		}

		public int autoAttack
		{
			get { return _autoAttack; }
			set { _autoAttack = value; }
		}

		public int abilityPoint
		{
			get { return _abilityPoint; }
			set { _abilityPoint = value; }
		}

		public int battleJoin
		{
			get { return _battleJoin; }
			set { _battleJoin = value; }
		}
		
		public int battleJoinCount
		{
			get { return _battleJoinCount; }
			set { _battleJoinCount = value; }
		}

		public BattleState()
		{
			_damage = 0;
			_power = 0;
			_combo = 0;
			_autoAttack = 0;
			_abilityPoint = 0;

			_battleJoin = 0;
			_battleJoinCount = 0;
		}

		public void Update()
		{
			// A timer of 0 means no join is active, so the join level is left alone.
			if (_battleJoinCount > 0)
			{
				--_battleJoinCount;
				if (_battleJoinCount == 0)
				{
					_battleJoin = 0;
				}
			}
		}

		/// <summary>
		/// Only Attack and UseAvilityPoint read param1, and no case reads param2. Attack returns
		/// param1 and every other event returns 0.
		/// </summary>
		public int SendEvent(BattleState.Event e, int param1, int param2)
		{
			int retval = 0;
			switch (e)
			{
			case BattleState.Event.Initialize:
				_damage = 0;
				_power = 0;
				_combo = 0;
				_autoAttack = 0;
				_abilityPoint = 0;

				_battleJoin = 0;
				_battleJoinCount = 0;
				break;
				
			case BattleState.Event.Attack:
				_damage += param1;
				// Damage saturates, e.g. 999999990 plus 20 stores 999999999 while 20 is still
				// returned.
				if (_damage > 999999999)
				{
					_damage = 999999999;
				}
				
				retval = param1;
				break;
				
			case BattleState.Event.AutoAttack:
				if (_autoAttack < 10)
				{
					++_autoAttack;
				}
				break;
				
			case BattleState.Event.Power:
				if (_power < 50)
				{
					++_power;
				}
				break;

			case BattleState.Event.Combo:
				if (_combo < 2)
				{
					++_combo;
				}
				break;
				
			case BattleState.Event.BattleJoin:
				// Every join restarts the timer at 3600 ticks, even when the level is already
				// capped at 2.
				_battleJoinCount = 60 * 60;
				if (_battleJoin < 2)
				{
					++_battleJoin;
				}
				break;

			case BattleState.Event.AbilityPoint:
				++_abilityPoint;
				break;
				
			case BattleState.Event.UseAvilityPoint:
				_abilityPoint -= param1;
				break;
			}
			return retval;
		}
	}
}
