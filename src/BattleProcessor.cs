/*
 * Runs a turn-based battle on shared static state and defines its combatants. StartBattle builds
 * the battle UI and a 250 ms CombatTimer that, once started elsewhere, polls each entity's
 * AddAction and hands the ready ones to ProcessAttack, which steps through them one at a time
 * while Stoptimer holds the polling off. Enemies built with a position add themselves to
 * enemyCount and to OnBattleEndEvent, and each Death lowers the count until the poller declares a
 * win. The player acts through the attack button on a selected enemy, and EndBattle tears the
 * screen down after a delay.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using WPFObjects;
using GraphWPF;
using LAEngine;
using Timers;
using static PABCSystem.PABCSystem;

namespace LAEngine
{
    public class BattleProcessor
    {
		internal static Timer ProcessTimer;
		/// <summary>
		/// True while a round is being played out, so CombatTimer skips its polls until
		/// ProcessAttack reaches the end of the list.
		/// </summary>
		internal static bool Stoptimer = false;
		/// <summary>
		/// Set when the round reaches the player; the attack button acts only while it is true and
		/// clears it.
		/// </summary>
		internal static bool isPlayerTurn = false;
		//------------------UI------------------		
		internal static PictureWPF BattleEnemyPanel, PlayerDamagePanel, PlayerArmorPanel, PlayerHPPanel, TurnRect;
		internal static LAButton b_attack, b_run;
		public static PictureWPF PBattleEnemyPanel { get { return BattleEnemyPanel; } set { BattleEnemyPanel = value; } }
		//---------------------------------------
		public static Timer CombatTimer;

		public static List<IEnemy> EnemyList; //Список всех врагов в бою
		public static IBattlePlayer PlayerBattle; //Ссылка на объект игрока
		public static IEnemy SelectedEnemy = null; //Выбранный враг для атаки

		/// <summary>
		/// Each Enemy built with a position subscribes its own Destroy here, so invoking it removes
		/// those enemies' sprites.
		/// </summary>
		public static BattleEndHandler OnBattleEndEvent;

		public static bool PlayerStep { get { return isPlayerTurn; } set { isPlayerTurn = value; } }


		/// <summary>
		/// Live enemies: each positioned Enemy constructor adds one and each Death removes one;
		/// CombatTimer declares a win at zero or below.
		/// </summary>
		public static int enemyCount = 0;

		//--------------------------

		internal static void ProcessAttack(List<IBattleEntity> ActionList)
		{
			// Index of the entity that acts next; removing a dead entry leaves it pointing at the
			// entry that followed.
			int turn = 0;
			ProcessTimer = new Timer(100, ()=>
			{
				if (turn < ActionList.Count && ActionList[turn].GetDeath)
					ActionList.RemoveAt(turn);
				// The round ends once its list has been walked; CombatTimer polls again.
				if (turn >= ActionList.Count)
				{
					ProcessTimer.Stop();
					Stoptimer = false;
					return;
				}
				// The interval becomes the delay of the entity acting on this tick, so a 2000 ms
				// enemy is followed by a 2 s wait before the next entry.
				if (ProcessTimer.Interval != ActionList[turn].GetDelay)
					ProcessTimer.Interval = ActionList[turn].GetDelay;

				// The player does not attack here: the flag opens the attack button, and the list
				// moves on after the player's delay without waiting for the click.
				if (ActionList[turn] is BattlePlayer)
					isPlayerTurn = true;
				else
				{
					ActionList[turn].Attack();
				}

				turn++;
			});
			ProcessTimer.Start();
		}

		/// <summary>
		/// Res is "Win", "Lose" or "Run" in this document; anything but "Run" removes the battle
		/// cell, and only "Lose" leads to the "Test" level.
		/// </summary>
		public static void EndBattle(string Res)
		{
			
			// Both timers stop first so no further round or attack runs during the delayed
			// teardown.
			CombatTimer.Stop();
			// There is no ProcessTimer before the first round.
			if (ProcessTimer != null) ProcessTimer.Stop();
			Stoptimer = false;
			PlayerStep = false;
			// The next battle counts and selects only its own enemies.
			enemyCount = 0;
			SelectedEnemy = null;
			// A battle ended while "Начало боя" shows does not start its combat afterwards.
			if (LAGD.Grid[LAGD.Player.GetY].NullBasedArray[LAGD.Player.GetX - LAGD.startX].GridObject is BattleCell cell)
				cell.isInBattle = false;
			
			// After a win or loss the BattleCell under the player is destroyed and cleared from
			// the grid; after a run it stays, so stepping onto it again starts a new fight.
			if (Res != "Run")
			{
				LAGD.Grid[LAGD.Player.GetY].NullBasedArray[LAGD.Player.GetX - LAGD.startX].GridObject.Destroy();
				LAGD.Grid[LAGD.Player.GetY].NullBasedArray[LAGD.Player.GetX - LAGD.startX].GridObject = null;
			}

			// Declared before the lambda so the callback can stop its own timer and fire once.
			Timer t = null;
			// The 1250 ms delay leaves time for death and attack animations before
			// OnBattleEndEvent destroys the enemies' sprites; the battle screen goes with them.
			t = new Timer(1250, ()=>
				{
					t.Stop();
					OnBattleEndEvent.Invoke();
					b_attack.Destroy();
					b_run.Destroy();
					TurnRect.Destroy();
					BattleEnemyPanel.Destroy();
					PlayerHPPanel.Destroy();
					PlayerArmorPanel.Destroy();
					PlayerDamagePanel.Destroy();
					LAGD.CombatPic.Destroy();
					if (Res == "Lose")
					{
						LAGD.TransPic.Show("Поражение", 1000, () =>
						{
							LAEngine.ChangeLevel("Test");
						});
					}
					else
						LAGD.TransPic.Show(() => LAGD.Player.isBlocked = false);
				});
			t.Start();
		}

		/// <summary>
		/// Reads EnemyList and PlayerBattle, so both must be set first; CombatTimer is only created
		/// here and is started by BattleCell after its transition.
		/// </summary>
		public static void StartBattle()
		{
			
			b_attack = new LAButton(167, 692, "rect_button_battle.png", "rect_button_battle_click.png");
			b_attack.Text = "АТАКА";
			b_attack.OnClick += delegate() 
						{
							// PlayerStep is cleared before attacking so a second click in the same
							// turn does nothing; the target is deselected after the hit.
							if (BattleProcessor.PlayerStep && BattleProcessor.SelectedEnemy != null)
							{
								BattleProcessor.PlayerStep = false; 
								PlayerBattle.Attack(); 
								SelectedEnemy.Deselect();
							}
						};
			
			b_run = new LAButton(656, 692, "rect_button_battle.png", "rect_button_battle_click.png");
			b_run.Text = "ПОБЕГ";
			b_run.OnClick += delegate() { EndBattle("Run"); };


			TurnRect = new PictureWPF(327, 572, @"img\ui\rect_battle_turn.png");
			TurnRect = LAEngine.ApplyFontSettings(TurnRect) as PictureWPF;
			TurnRect.FontSize = 28;

			BattleEnemyPanel = new PictureWPF(167, 616, @"img\ui\rect_panel_battle.png");
			BattleEnemyPanel = LAEngine.ApplyFontSettings(BattleEnemyPanel) as PictureWPF;
			foreach (var Enemy in EnemyList)
			{
				BattleEnemyPanel.Text += Enemy.GetName + "  |  ";
			}
			// Each name was followed by the five-character separator, and this keeps all but the
			// last five characters, so "A  |  B  |  " becomes "A  |  B".
			BattleEnemyPanel.Text = Copy(BattleEnemyPanel.Text, 1, BattleEnemyPanel.Text.Length - 5);
			
			

			PlayerHPPanel = new PictureWPF(167, 572, @"img\ui\hp_bar.png");
			PlayerArmorPanel = new PictureWPF(936, 572, @"img\ui\rect_battle_mini.png");
			PlayerDamagePanel = new PictureWPF(1041, 572, @"img\ui\rect_battle_mini.png");

			PictureWPF t = new PictureWPF(0, 0, @"img\ui\icon_hp.png");
			PlayerHPPanel.AddChild(t, Alignment.LeftTop);
			PlayerHPPanel = LAEngine.ApplyFontSettings(PlayerHPPanel) as PictureWPF;
			PlayerHPPanel.Text = PlayerBattle.GetHP.ToString() + '/' + PlayerBattle.GetMaxHP.ToString();

			t = new PictureWPF(0, 0, @"img\ui\icon_armor.png");
			PlayerArmorPanel.AddChild(t, Alignment.LeftTop);
			PlayerArmorPanel = LAEngine.ApplyFontSettings(PlayerArmorPanel) as PictureWPF;
			PlayerArmorPanel.Text = PlayerBattle.Armor.ToString();

			t = new PictureWPF(0, 0, @"img\ui\icon_damage.png");
			PlayerDamagePanel.AddChild(t, Alignment.LeftTop);
			PlayerDamagePanel = LAEngine.ApplyFontSettings(PlayerDamagePanel) as PictureWPF;
			PlayerDamagePanel.Text = PlayerBattle.GetDamage.ToString();
			
			// Unless a round is running, a win is declared when no enemies remain; otherwise the
			// ready enemies and then the ready player form the next round in that order.
			CombatTimer = new Timer(250, ()=>
			{
				if (Stoptimer) return;

				if (enemyCount <= 0)
				{
					EndBattle("Win");
					return;
				}

				List<IBattleEntity> AttackList = new List<IBattleEntity>();
				foreach (var Enemy in EnemyList)
				{
					if (Enemy.AddAction())
						AttackList.Add(Enemy);
				}

				if (PlayerBattle.AddAction())
					AttackList.Add(PlayerBattle);

				if (AttackList.Count > 0)
				{
					Stoptimer = true;
					ProcessAttack(AttackList);
				}

			});
        }
    }

    public class Enemy : BattleEntity, IEnemy
    {
		internal string name;
		internal LSprite Sprite;
		/// <summary>
		/// LockThis is set while the enemy is selected so clicking it again does nothing; isDeath
		/// stops further attacks.
		/// </summary>
		internal bool LockThis, isDeath;
		internal PictureWPF CirclePic, ShadowPic;


		//----------------GETTERS----------------------
		public string GetName
		{
			get { return name; }
		}

		public PictureWPF GetCirclePic
		{
			get
			{
				return GetCircle();
			}
		}

		//----------------SETTERS----------------------
		public bool SetLockThis { set { LockThis = value; } }

		//---------------------------------------------
		protected internal Enemy()
		{
			// Unlike the positioned constructor, this one leaves enemyCount, OnBattleEndEvent and
			// the mouse handler untouched.
			if (string.IsNullOrEmpty(name)) name = "";
		}

		internal void klik(double x, double y, int mousebutton)
		{
			if (Sprite != null && mousebutton == 1 && Sprite.PtInside(x, y) && !LockThis)
			{
				Select();
			}
		}

		/// <summary>
		/// Dying removes the enemy from the count CombatTimer checks and from mouse selection; its
		/// sprites stay until OnBattleEndEvent destroys them.
		/// </summary>
		internal void Death()
		{
			isDeath = true;
			BattleProcessor.enemyCount--;
			WPFObjects.WPFObjects.OnMouseDown -= klik;
			Sprite.PlayAnim("Death");
		}

		/// <summary>
		/// Each part is checked for null, so a second call does nothing.
		/// </summary>
		public override void Destroy()
		{
			if (Sprite != null) Sprite.Destroy();
			Sprite = null;
			if (ShadowPic != null) ShadowPic.Destroy();
			ShadowPic = null;
			if (CirclePic != null) CirclePic.Destroy();
			CirclePic = null;
		}


		internal PictureWPF GetCircle()
		{
			PictureWPF res = null;
			if (CirclePic != null) res = CirclePic;
			return res;
		}


		public Enemy(int x, int y)
		{
			if (string.IsNullOrEmpty(name)) name = "";
			// Registration happens here, before the subclass constructor sets Sprite; klik checks
			// for a null Sprite for that reason.
			BattleProcessor.OnBattleEndEvent += () => { Destroy(); };
			
			BattleProcessor.enemyCount++;
			WPFObjects.WPFObjects.OnMouseDown += klik;

		}


		
		/// <summary>
		/// Must run after Sprite is set: both pictures sit 65 px left of the sprite at its
		/// mid-height, the shadow raised by yOffset and the circle by 45; the circle stays hidden
		/// until Select.
		/// </summary>
		public void CreateCircleShadowPics(int yOffset)
		{
			ShadowPic = new PictureWPF((Sprite.Pos.X - 65), (Sprite.Pos.Y + (Sprite.Height / 2.0)) - yOffset, @"img\enemy\shadow.png");
			CirclePic = new PictureWPF((Sprite.Pos.X - 65), (Sprite.Pos.Y + (Sprite.Height / 2.0)) - 45, @"img\enemy\circle.png");

			CirclePic.Visible = false;
		}

		public void Select()
		{
			// Only one enemy is selected at a time: the previous one is deselected before this one
			// shows its circle and locks itself.
			if (BattleProcessor.SelectedEnemy != null)
				BattleProcessor.SelectedEnemy.Deselect();
			
			CirclePic.Visible = true;
			LockThis = true;
			BattleProcessor.SelectedEnemy = this;
		}

		public void Deselect()
		{
			// Acts on whichever enemy is stored as selected, not necessarily this one, so a
			// selection must exist.
			BattleProcessor.SelectedEnemy.GetCirclePic.Visible = false;
			BattleProcessor.SelectedEnemy.SetLockThis = false;
			BattleProcessor.SelectedEnemy = null;
		}


		public override void Attack()
		{
			// A dead enemy or a player at 0 HP does nothing, which covers entries still in the
			// round after the fight is decided.
			if (isDeath == true || BattleProcessor.PlayerBattle.GetHP <= 0) return;
			BattleProcessor.PlayerBattle.Damage(attackDmg);
			Sprite.PlayAnim("Attack");
		}

		public override void Damage(int Dmg)
        {
			hp -= Dmg;
			if (hp <= 0) Death();
			else Sprite.PlayAnim("Hit");
        }


    }

	public class SkeletonEnemy : Enemy
	{
		public SkeletonEnemy(int x, int y): base(x, y)
		{
			name = "СКЕЛЕТОН";
			// Its 25 damage exceeds the player's 20 HP, so without armor one hit ends the battle.
			hp = 9;
			attackDmg = 25;
			agility = 3;
			delay = 2000;

			Sprite = new LSprite(x, y, "Idle", LAEngine.LoadSprites(@"enemy\Skeleton_Seeker\idle", 6));

			// Hit and Attack return to Idle when they finish; Death has no follow-up.
			Sprite.AddAnim("Hit", LAEngine.LoadSprites(@"enemy\Skeleton_Seeker\hit", 4), 160, false, delegate () { Sprite.PlayAnim("Idle"); });
			Sprite.AddAnim("Attack", LAEngine.LoadSprites(@"enemy\Skeleton_Seeker\attack", 10), 160, false, delegate () { Sprite.PlayAnim("Idle"); });
			Sprite.AddAnim("Death", LAEngine.LoadSprites(@"enemy\Skeleton_Seeker\death", 5), 160, false, null);

			Sprite.PlayAnim("Idle");
			CreateCircleShadowPics(40);
		}

		protected internal SkeletonEnemy()
		{
		}

	}

	public class TreeEnemy : Enemy
	{
		public TreeEnemy(int x, int y): base(x, y)
		{
			name = "ДРЕВО";
			// Against 10 armor its 4 damage becomes -6, which BattlePlayer.Damage raises to 1.
			attackDmg = 4;
			agility = 2;
			hp = 15;
			delay = 2000;

			Sprite = new LSprite(x, y, "Idle", LAEngine.LoadSprites(@"enemy\Sprout\idle", 4));

			Sprite.AddAnim("Hit", LAEngine.LoadSprites(@"enemy\Sprout\hit", 5), 160, false, delegate () { Sprite.PlayAnim("Idle"); });
			Sprite.AddAnim("Attack", LAEngine.LoadSprites(@"enemy\Sprout\attack", 6), 160, false, delegate () { Sprite.PlayAnim("Idle"); });
			Sprite.AddAnim("Death", LAEngine.LoadSprites(@"enemy\Sprout\death", 8), 160, false, null);

			Sprite.PlayAnim("Idle");
			CreateCircleShadowPics(45);
		}

		protected internal TreeEnemy()
		{
		}

	}

	public class GolemEnemy : Enemy
	{
		public GolemEnemy(int x, int y): base(x, y)
		{
			name = "ГОЛЕМ <БОСС>";
			attackDmg = 10;
			agility = 8;
			// 30 HP takes four player hits of 8: 8, 16, 24, 32.
			hp = 30;
			delay = 2000;

			Sprite = new LSprite(x, y, "Idle", LAEngine.LoadSprites(@"enemy\Golem\idle", 6));

			Sprite.AddAnim("Hit", LAEngine.LoadSprites(@"enemy\Golem\hit", 4), 160, false, delegate () { Sprite.PlayAnim("Idle"); });
			Sprite.AddAnim("Attack", LAEngine.LoadSprites(@"enemy\Golem\attack", 8), 160, false, delegate () { Sprite.PlayAnim("Idle"); });
			Sprite.AddAnim("Death", LAEngine.LoadSprites(@"enemy\Golem\death", 10), 160, false, null);

			Sprite.PlayAnim("Idle");
			CreateCircleShadowPics(45);
		}

		protected internal GolemEnemy()
		{
		}

	}

	public class BattlePlayer : BattleEntity, IBattlePlayer
	{
		internal int max_hp, armor;

		internal void Death()
		{
			Writeln("Игрок проиграл");
			BattleProcessor.EndBattle("Lose");

		}

		public BattlePlayer()
		{
			max_hp = 20;
			hp = max_hp;
			attackDmg = 8;
			agility = 5;
			// With 250 ms, the round moves on a quarter second after opening the player's turn.
			delay = 250;
		}

		public override void Attack() //полиморфный метод от BattleEntity
		{
			if (BattleProcessor.SelectedEnemy == null) return;
			BattleProcessor.SelectedEnemy.Damage(attackDmg);
		}

		public void AddHP(int val)
		{
			// HP never exceeds max_hp: 15 plus 10 gives 20.
			hp += val;
			if (hp > max_hp) hp = max_hp;
		}

		public override void Damage(int Dmg)
		{
			// Armor is subtracted with a floor of 1: 25 against armor 10 deals 15, and 4 against
			// armor 10 deals 1. HP is clamped to 0 and the panel updated before Death ends the
			// battle as a loss.
			Dmg -= armor;
			if (Dmg <= 0) Dmg = 1;
			hp -= Dmg;
			if (hp <= 0)
			{
				hp = 0;
				BattleProcessor.PlayerHPPanel.Text = hp.ToString() + '/' + max_hp.ToString();
				Death();
			}
			else BattleProcessor.PlayerHPPanel.Text = hp.ToString() + '/' + max_hp.ToString();
		}

		public int GetHP { get { return hp; } }
		public int GetMaxHP { get { return max_hp; } }

		public int GetDamage { get { return attackDmg; } }

		public int Armor { set { armor = value; } get { return armor; } }
		
	}
}
