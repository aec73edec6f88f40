/*
 * Builds the menus from LAButton objects whose clicks go to controller and dialog objects, and
 * loads levels. ChangeLevel destroys the old level's cell objects and picture, stores the level
 * name in the save, and rebuilds LAGD.Grid from the level file's map and cell list. It then shows
 * the transition, whose callback unblocks the player. ApplyFontSettings gives button and panel
 * pictures one shared font.
 */
using System;
using GraphWPF;
using Newtonsoft.Json.Linq;
using WPFObjects;

namespace LAEngine
{
    /// <summary>
    /// Pictures, menus and level loading.
    /// </summary>
    public static class LAEngine
    {
        internal const string SavePath = "data/userdata.json";
        internal const string LevelsPath = "data/levels/LALevels/levels.json";

        /// <summary>
        /// DrawRulesMenu shows these pages one at a time, and its arrows step through them by
        /// index.
        /// </summary>
        internal static readonly string[] RulesPages =
        {
            "УПРАВЛЕНИЕ\nW, A, S, D или стрелки: шаг на одну клетку.\nE: прочитать табличку, листать текст, войти в выход.\nSPACE: продолжить после загрузки.",
            "ПРЕДМЕТЫ\nЗелье восстанавливает 10 ед. здоровья, не больше максимума.\nБроня поглощает 10 ед. урона от каждого удара.\nВыход не откроется, пока на уровне остались враги.",
            "БОЙ\nСиний огонь отмечает врагов: встаньте на него, и начнётся бой.\nЩёлкните по врагу, чтобы выбрать его, и в свой ход нажмите АТАКА.\nУдар врага, ослабленный бронёй, отнимает не меньше 1 ед.\nПОБЕГ прерывает бой, а без здоровья бой проигран."
        };

        internal const string AboutText = "LAEngine: игра на клеточном поле.\nИсследуйте уровни, читайте таблички,\nсобирайте предметы и побеждайте врагов в пошаговых боях.";

        /// <summary>
        /// The current level's background picture is kept here so the next ChangeLevel can destroy
        /// it.
        /// </summary>
        internal static PictureWPF levelPic;

        /// <summary>
        /// Sets the shared font and returns the same object, which callers cast back to PictureWPF.
        /// </summary>
        public static ObjectWPF ApplyFontSettings(ObjectWPF obj)
        {
            obj.FontName = "GranaPadano";
            obj.FontColor = Colors.White;
            obj.FontSize = 20;
            obj.TextAlignment = Alignment.Center;
            return obj;
        }

        /// <summary>
        /// One hidden frame, img/NAME.png.
        /// </summary>
        public static PictureWPF[] LoadSprite(string name)
        {
            PictureWPF frame = new PictureWPF(0, 0, "img/" + name + ".png");
            frame.Visible = false;
            return new PictureWPF[] { frame };
        }

        /// <summary>
        /// Hidden frames img/NAME1.png to img/NAMEcount.png.
        /// </summary>
        public static PictureWPF[] LoadSprites(string name, int count)
        {
            // Frames are numbered from 1: LoadSprites("walk", 3) gives img/walk1.png,
            // img/walk2.png and img/walk3.png.
            PictureWPF[] frames = new PictureWPF[count];
            for (int i = 0; i < count; i++)
                frames[i] = LoadSprite(name + (i + 1))[0];
            return frames;
        }

        public static void DrawMainMenu()
        {
            string[] captions = { "ПРОДОЛЖИТЬ", "НОВАЯ ИГРА", "ПРАВИЛА", "ОБ ИГРЕ", "ВЫХОД" };
            LAButton[] b = new LAButton[captions.Length];
            for (int i = 0; i < b.Length; i++)
            {
                // The buttons stack 80 px apart, so the five land at Y 230, 310, 390, 470 and 550.
                b[i] = new LAButton(498, 230 + i * 80, "rect_button.png", "rect_button_click.png");
                b[i].Text = captions[i];
            }
            MainMenuController controller = new MainMenuController();
            controller.Buttons = new MainMenuButtons(b[0], b[1], b[2], b[3], b[4]);
            controller.loader = new LALoader(SavePath);
            controller.delButtons = controller.DestroyButtons;
            b[0].OnClick += controller.OnContinue;
            b[1].OnClick += controller.OnStartNew;
            b[2].OnClick += controller.OnRules;
            // Calls delButtons, which was set above to the controller's DestroyButtons. It then
            // shows the about text for 3000 ms, passing DrawMainMenu as the transition's callback.
            b[3].OnClick += () =>
            {
                controller.delButtons();
                LAGD.TransPic.Show(AboutText, 3000, DrawMainMenu);
            };
            b[4].OnClick += Window.Close;
        }

        public static void DrawConfirmMenu(string text, Action confirm, Action cancel)
        {
            PictureWPF body = ApplyFontSettings(new PictureWPF(398, 234, @"img\ui\rect_dialog.png")) as PictureWPF;
            body.Text = text;
            LAButton b_confirm = new LAButton(423, 444, "rect_button_small.png", "rect_button_small_click.png");
            b_confirm.Text = "OK";
            LAButton b_cancel = new LAButton(673, 444, "rect_button_small.png", "rect_button_small_click.png");
            b_cancel.Text = "ОТМЕНА";
            ConfirmDialog dialog = new ConfirmDialog();
            dialog.Data = new ConfirmDialogData(b_confirm, b_cancel, confirm, cancel);
            dialog.r_body = body;
            b_confirm.OnClick += dialog.OnConfirm;
            b_cancel.OnClick += dialog.OnCancel;
        }

        public static void DrawRulesMenu()
        {
            PictureWPF page = ApplyFontSettings(new PictureWPF(198, 100, @"img\ui\rect_rules.png")) as PictureWPF;
            // The arrow handlers capture pageNum, so it persists between clicks for this one rules
            // screen.
            int pageNum = 0;
            page.Text = RulesPages[pageNum];
            NavigationButtons nav = new NavigationButtons(
                new LAButton(198, 620, "rect_button_small.png", "rect_button_small_click.png"),
                new LAButton(548, 620, "rect_button_small.png", "rect_button_small_click.png"),
                new LAButton(898, 620, "rect_button_small.png", "rect_button_small_click.png"));
            nav.b_prev.Text = "<<";
            nav.b_back.Text = "В МЕНЮ";
            nav.b_next.Text = ">>";
            nav.b_prev.OnClick += () =>
            {
                // The arrows stop at the ends: with three pages, << on page 0 and >> on page 2
                // change nothing.
                if (pageNum > 0) page.Text = RulesPages[--pageNum];
            };
            nav.b_next.OnClick += () =>
            {
                if (pageNum < RulesPages.Length - 1) page.Text = RulesPages[++pageNum];
            };
            nav.b_back.OnClick += () =>
            {
                page.Destroy();
                nav.GoBack();
            };
        }

        /// <summary>
        /// Closes the level, records name as the save's current level, and loads it from the level
        /// file behind the loading transition, which lets the player move once it is hidden.
        /// </summary>
        public static void ChangeLevel(string name)
        {
            // Every object still on the old grid is destroyed before the grid is replaced; on the
            // first load Grid is null and this step is skipped.
            if (LAGD.Grid != null)
                foreach (GridLine line in LAGD.Grid)
                    foreach (GridCell cell in line.NullBasedArray)
                        if (cell.GridObject != null) cell.GridObject.Destroy();
            if (levelPic != null) levelPic.Destroy();

            // The save file must already hold current_level, because SetValue replaces an existing
            // token. It is written before the level file is read.
            LALoader save = new LALoader(SavePath);
            save.SetValue("$.current_level", name);
            save.SaveFile();

            LALoader level = new LALoader(LevelsPath);
            // The level entry supplies one string per row and the start cell as an [x, y] pair.
            string[] map = level.GetValue<string[]>("$." + name + ".map");
            int[] start = level.GetValue<int[]>("$." + name + ".start");
            // The player exists before the cells, as battle tiles subscribe to it.
            bool firstLevel = LAGD.Player == null;
            if (firstLevel) LAGD.Player = new PlayerWorld(start[0], start[1]);
            LAGD.Grid = new GridLine[map.Length];
            for (int y = 0; y < map.Length; y++)
            {
                // Each character is one cell: '#' makes a wall and any other character an open
                // cell. Rows take their own string's length.
                LAGD.Grid[y] = new GridLine { NullBasedArray = new GridCell[map[y].Length] };
                for (int x = 0; x < map[y].Length; x++)
                    LAGD.Grid[y].NullBasedArray[x] = new GridCell { CantGet = map[y][x] == '#' };
            }
            foreach (JObject c in level.GetValue<JArray>("$." + name + ".cells"))
            {
                int x = (int)c["x"], y = (int)c["y"];
                IUseObject obj = null;
                // A type not listed here leaves obj null, so the cell stays empty.
                switch ((string)c["type"])
                {
                    case "MessageCell": obj = new MessageCell(c["messages"].ToObject<string[]>()); break;
                    case "BattleCell": obj = new BattleCell(x, y, c["enemies"].ToObject<string[]>()); break;
                    case "NextLevelCell": obj = new NextLevelCell((string)c["level"]); break;
                    case "PotionPickup": obj = new PotionPickup(x, y); break;
                    case "ArmorPickup": obj = new ArmorPickup(x, y); break;
                }
                // A cell's index in its row is x minus LAGD.startX; with startX at 0, the file's x
                // is used as it stands.
                LAGD.Grid[y].NullBasedArray[x - LAGD.startX].GridObject = obj;
            }
            // ToBack puts the level picture first in the scene, so every other object is listed
            // over it.
            levelPic = new PictureWPF(0, 0, @"data\levels\LALevels\png\" + name + ".png");
            levelPic.ToBack();
            BattleProcessor.PlayerBattle = new BattlePlayer();
            // A player created on the first load already stands at start, so only later loads move
            // it.
            if (!firstLevel) LAGD.Player.SetPos(start[0], start[1]);
            // Keys other than Space are ignored while isBlocked is set, and this callback clears
            // it, so movement resumes only after the transition calls back.
            LAGD.TransPic.Show(() => LAGD.Player.isBlocked = false);
        }
    }
}
