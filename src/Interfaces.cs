/*
 * Declares the contracts through which the static engine code reaches the player on the map, the
 * dialog box, the transition panel, cell objects and battle entities. Program.KeyDown and
 * LAEngine.ChangeLevel work only through these members.
 */
using WPFObjects;

namespace LAEngine
{
    public delegate void PlayerEventHandler();

    public delegate void BattleEndHandler();

    /// <summary>
    /// What a grid cell holds: used by the player, destroyed when the level closes.
    /// </summary>
    public interface IUseObject
    {
        void Use();
        void Destroy();
    }

    public interface IDialogHandler
    {
        void StartDialog(string[] messages);
        /// <summary>
        /// Program.KeyDown calls UseGrid only when this returns false, so a true result makes E
        /// advance the dialog instead of using the cell.
        /// </summary>
        bool NextMessage();
    }

    public interface ITransitionPic
    {
        bool CanHide { get; }
        void Show(PlayerEventHandler p = null, int delay = -1);
        void Show(string message, int delay = -1, PlayerEventHandler p = null);
        void Hide();
        void ToFront();
    }

    public interface IPlayerWorld
    {
        int GetX { get; }
        int GetY { get; }
        /// <summary>
        /// While this is true, Program.KeyDown drops every key but Space; ChangeLevel clears it
        /// when its loading transition calls back.
        /// </summary>
        bool isBlocked { get; set; }
        bool SetUsing { set; }
        PlayerEventHandler OnMoveEvent { get; set; }
        PlayerEventHandler OnEnterBattleEvent { get; set; }
        void SetPos(int x, int y);
        void MoveOn(int x, int y, string dir);
        void UseGrid();
    }

    public interface IBattleEntity
    {
        int GetDelay { get; }
        bool GetDeath { get; }
        bool AddAction();
        void Attack();
        void Damage(int Dmg);
        void Destroy();
    }

    public interface IEnemy : IBattleEntity
    {
        string GetName { get; }
        PictureWPF GetCirclePic { get; }
        bool SetLockThis { set; }
        void Deselect();
    }

    public interface IBattlePlayer : IBattleEntity
    {
        int GetHP { get; }
        int GetMaxHP { get; }
        int GetDamage { get; }
        int Armor { get; set; }
        void AddHP(int val);
    }
}
