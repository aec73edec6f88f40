/*
 * Defines the objects that sit in grid cells: dialog messages, battle triggers, level exits and
 * pickups, all built on UseObject's no-op Use and Destroy. BattleCell reacts to the player's moves
 * instead of Use: it shows a marker when the player is near and, when the player steps on it,
 * builds the enemy list and starts the battle. A static count of live battle cells keeps
 * NextLevelCell from leaving the level while any remain.
 */
using System;

using WPFObjects;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows;
using static PABCSystem.PABCSystem;



namespace LAEngine
{
    public class UseObject : IUseObject
    {
		public virtual void Use()
		{
			
		}
		public virtual void Destroy()
		{
			
		}
		
	}
	
    public class MessageCell : UseObject
    {
		internal string[] messages;

	    protected internal MessageCell(){
	    }

        public MessageCell(string[] messages)
        {
			this.messages = messages;
        }

		public override void Use()
		{
			// Does nothing if no dialog handler exists.
			if (LAGD.DialogHandler != null)
				LAGD.DialogHandler.StartDialog(messages);
		}

	}

    public class BattleCell : UseObject
    {
		internal string[] EnemyOnPoint; //Список врагов для этой зоны
		internal int x, y;
		internal bool isCompleted;
		internal bool isInBattle;
		public LSprite ePointAnim;

		/// <summary>
		/// Rises with each positioned BattleCell and falls in Destroy; NextLevelCell checks it.
		/// </summary>
		public static int battleCellCount = 0;

		protected internal BattleCell() {
		}

		
		internal void CheckPlayerDistance()
		{
			if (ePointAnim == null || isCompleted) return;
			// A rounded distance under 2 shows the marker from the cell and its eight neighbours:
			// a diagonal step is about 1.41 and rounds to 1, while two cells away rounds to 2.
			if (Round(Sqrt((x - LAGD.Player.GetX) * (x - LAGD.Player.GetX) + (y - LAGD.Player.GetY) * (y - LAGD.Player.GetY))) < 2)
				ePointAnim.Visible = true;
			else
				ePointAnim.Visible = false;

			if (LAGD.Player.GetX != x || LAGD.Player.GetY != y) return;
			
				// The battle starts only when the transition finishes, and only if isInBattle, set
				// just below, has not been cleared by EndBattle in the meantime.
				LAGD.TransPic.Show("Начало боя", 1000, delegate()
				{
					if (!isInBattle) return;
					BattleProcessor.CombatTimer.Start();
					LAGD.Player.OnEnterBattleEvent();
				});
				
				isInBattle = true;
				LAGD.Player.isBlocked = true;
				LAGD.CombatPic = new PictureWPF(0, 0, @"data\levels\LALevels\png\CombatField.png");
				BattleProcessor.EnemyList = new List<IEnemy>();
				for (int i = 0; i <= EnemyOnPoint.Length - 1; i++)
				{
					// Up to five enemies get fixed grid slots by their place in the list; further
					// names get no slot.
					switch (i + 1)
					{
						case 1: CreateEnemy(i, 13, 5); break;
						case 2: CreateEnemy(i, 16, 3); break;
						case 3: CreateEnemy(i, 10, 3); break;
						case 4: CreateEnemy(i, 7, 5); break;
						case 5: CreateEnemy(i, 19, 5); break;
					}
				}
				BattleProcessor.StartBattle();
			

		}

		internal void HideMarker()
		{
			if (ePointAnim != null) ePointAnim.Visible = false;
		}

		internal void CreateEnemy(int Index, int X, int Y)
		{
			IEnemy enemy = null;
			if (EnemyOnPoint[Index] == "Skeleton")
				enemy = new SkeletonEnemy(X, Y);
			else if (EnemyOnPoint[Index] == "TreeEnemy")
				enemy = new TreeEnemy(X, Y);
			else if (EnemyOnPoint[Index] == "Golem")
				enemy = new GolemEnemy(X, Y);

			BattleProcessor.EnemyList.Add(enemy);

		}


		public BattleCell(int x, int y, string[] EnemyOnPoint)
		{
			battleCellCount++;
			this.EnemyOnPoint = EnemyOnPoint;
			this.x = x;
			this.y = y;

			// The marker sits in pixels at 48 per cell, 16 px below the cell's top.
			ePointAnim = new LSprite(x, y, "idle", LAEngine.LoadSprites("blue_fire", 8));
			Point p = new Point();
			p.X = x * 48;
			p.Y = y * 48 + 16;
			ePointAnim.Pos = p;
			ePointAnim.Visible = false;
			ePointAnim.PlayAnim("idle");
			p.X = x; p.Y = y;

			LAGD.Player.OnMoveEvent += CheckPlayerDistance;

			LAGD.Player.OnEnterBattleEvent += HideMarker;
		}

		public override void Destroy()
		{
			battleCellCount--;
			// isCompleted makes CheckPlayerDistance return at once if it still runs.
			isCompleted = true;
			ePointAnim.Destroy();
			ePointAnim = null;

			LAGD.Player.OnMoveEvent -= CheckPlayerDistance;

			LAGD.Player.OnEnterBattleEvent -= HideMarker;
		}
    }

    public class NextLevelCell : UseObject
    {
		internal string levelName;

		protected internal NextLevelCell() {
			if (string.IsNullOrEmpty(levelName)) levelName = "";
		}

		


		public NextLevelCell(string levelName)
        {
			this.levelName = levelName;
		}

		public override void Use()
		{
			// Leaving is refused while any battle cell is still alive.
			if (BattleCell.battleCellCount > 0)
			{
				string[] message = { "За моей спиной остались противники, я не могу быть небрежным!"};
				LAGD.DialogHandler.StartDialog(message);
			}
			else
				LAEngine.ChangeLevel(levelName);
		}
	}

	public class PickableCell : UseObject
    {
		internal PictureWPF sprite;
		internal bool isPickup;

		protected internal PickableCell() {
		}

		internal virtual void Pickup()
		{
			isPickup = true;
			sprite.Destroy(); sprite = null;
		}

		public PickableCell(int x, int y, string path)
		{
			sprite = new PictureWPF(x * 48, y * 48, path);
		}

		public override void Use()
		{
			// The item can be picked up only once.
			if (!isPickup) Pickup();
		}

		public override void Destroy()
		{
			if (sprite != null) sprite.Destroy();
			Writeln("Поднимаемый объект уничтожен!");
		}

	}

    public class PotionPickup : PickableCell
    {
		internal int potionPower;

		internal override void Pickup()
		{
			base.Pickup();
			BattleProcessor.PlayerBattle.AddHP(potionPower);
			string[] message = { string.Format("Вы восстановили {0} маны.", potionPower) };
			LAGD.DialogHandler.StartDialog(message);
		}


		public PotionPickup(int x, int y) : base(x, y, "img/potion.png") { potionPower = 10; }

		protected internal PotionPickup() {
			potionPower = 10;
		}


	}

    public class ArmorPickup : PickableCell
    {
		internal int armorValue;

		internal override void Pickup()
		{
			base.Pickup();
			// Sets armor rather than adding to it, so a second pickup still gives 10.
			BattleProcessor.PlayerBattle.Armor = armorValue;
			string[] message = { $"Вы надели броню поглощающую {armorValue} ед. урона." };
			LAGD.DialogHandler.StartDialog(message);
		}

		public ArmorPickup(int x, int y) : base(x, y, "img/armor.png") { armorValue = 10; }

		protected internal ArmorPickup() {
			armorValue = 10;
		}


	}

	public struct GridPoint
	{
		public int x, y;

		/// <summary>
		/// Puts the point back on cell 0,0.
		/// </summary>
		public void Reset()
		{
			x = 0;
			y = 0;
		}

		public static bool operator ==(GridPoint a, GridPoint b)
		{
			// Points are equal when both coordinates match.
			return a.x == b.x && a.y == b.y;
		}

		public static bool operator !=(GridPoint a, GridPoint b)
		{
			return a.x != b.x || a.y != b.y;
		}
	}

}
