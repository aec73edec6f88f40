using WPFObjects;

namespace LAEngine
{
    /// <summary>
    /// The game's shared data.
    /// </summary>
    public static class LAGD
    {
        public static IPlayerWorld Player;
        /// <summary>
        /// 16 rows of 27 cells; a row's first cell is column startX.
        /// </summary>
        public static GridLine[] Grid;
        public static int startX = 0;
        public static ITransitionPic TransPic;
        public static IDialogHandler DialogHandler;
        public static PictureWPF BgPic;
        public static PictureWPF CombatPic;
    }

    public class GridLine
    {
        public GridCell[] NullBasedArray;
    }

    public class GridCell
    {
        /// <summary>
        /// A wall: the player cannot step here.
        /// </summary>
        public bool CantGet;
        public IUseObject GridObject;
    }
}
