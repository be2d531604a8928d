// The "menu" scene, built in code: the submarine on the sea behind the main menu, its dialogs (options, medals,
// about, help, exit) and the objects that live on through the game (GameData, Preferences, LoadingScreen,
// ExceptionManager).
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class MenuScene
    {
        /// <summary>
        /// Order matters: the HUD camera must exist before any Text or Sprite, which anchor to it,
        /// and FillBlanks runs last so game-type fields can find any object built here.
        /// </summary>
        public static void Build()
        {
            Obj("GameData", null, typeof(GameData));
            Obj("Preferences", null, typeof(Preferences));
            Obj("ExceptionManager", null, typeof(ExceptionManager));
            HudCamera();
            // The LoadingScreen script is added only after its Loading Text child exists.
            GameObject loading = Obj("LoadingScreen");
            Text("Loading Text", 0f, 0f, loading.transform);
            loading.Add<LoadingScreen>();

            // The MainCamera tag is what Camera.main looks for; the submarine's script below also
            // gets this camera by its name, so the two names must match.
            ViewCamera("Main Camera").At(0f, 1.5f, -12f).Tagged("MainCamera");
            Obj("Ocean", null, typeof(Ceto.Ocean), typeof(Ceto.WaveSpectrum));
            GameObject sub = Obj("us_balao", null, typeof(Rigidbody), typeof(SubmarineMenu));
            // Path reuses ROOT, so the four parts hang under one ROOT node.
            foreach (string part in new[] { "ROOT/bug", "ROOT/turm", "ROOT/heck", "ROOT/radar" })
                sub.Path(part);
            sub.Get<Rigidbody>().useGravity = false;
            sub.Get<SubmarineMenu>()._mainCamera = GameObject.Find("Main Camera").Get<Camera>();
            Audio("Music");

            // Pixel offsets from the screen centre: the version 560 right and 340 down, the frame
            // counter the mirror opposite, 560 left and 340 up.
            Text("Version", 560f, -340f, null, typeof(Version));
            Text("FPSText", -560f, 340f, null, typeof(FPSText));
            Obj("DialogManager", null, typeof(DialogManagerInMenu));
            // Buttons step 70 pixels down one column, from 180 above the centre to 310 below it.
            MenuButton("Button New Patrol", 180f, global::MenuButton.Action.NEW_PATROL);
            MenuButton("Button Continue", 110f, global::MenuButton.Action.CONTINUE);
            MenuButton("Button Training Battle", 40f, global::MenuButton.Action.TRAINING_BATTLE);
            MenuButton("Button Options", -30f, global::MenuButton.Action.OPTIONS);
            MenuButton("Button Medals", -100f, global::MenuButton.Action.MEDALS);
            MenuButton("Button About", -170f, global::MenuButton.Action.ABOUT);
            MenuButton("Button Help", -240f, global::MenuButton.Action.HELP);
            MenuButton("Button Exit", -310f, global::MenuButton.Action.EXIT);
            // Each dialog below is a child of this view, centred on the screen.
            Transform view = Sprite("Dialog View", 0f, 0f, null, typeof(DialogViewInMenu)).transform;

            Transform options = Sprite("Options", 0f, 0f, view).transform;
            // Water quality choices stand 70 pixels apart, with the close button at -200 as in the
            // other dialogs.
            Sprite("Water Quality Low", 0f, 140f, options, typeof(DialogInMenuButtonWQLow));
            Sprite("Water Quality Normal", 0f, 70f, options, typeof(DialogInMenuButtonWQNormal));
            Sprite("Water Quality High", 0f, 0f, options, typeof(DialogInMenuButtonWQHigh));
            Sprite("Water Quality Maximum", 0f, -70f, options, typeof(DialogInMenuButtonWQMaximum));
            Sprite("Options Close", 0f, -200f, options, typeof(DialogInMenuButtonOptionsClose));

            Transform medals = Sprite("Medals", 0f, 0f, view).transform;
            // Two rows of medals: five at y = 100, 150 pixels apart from -300 to 300, then three
            // at y = -50 from -150 to 150.
            Sprite("Medal Navy Cross", -300f, 100f, medals, typeof(MedalNavyCross));
            Sprite("Medal Bronze Star", -150f, 100f, medals, typeof(MedalBronzeStar));
            Sprite("Medal Purple Heart", 0f, 100f, medals, typeof(MedalPurpleHeart));
            Sprite("Medal Navy Commendation", 150f, 100f, medals, typeof(MedalNavyCommendation));
            Sprite("Medal Asiatic Pacific Campaign", 300f, 100f, medals, typeof(MedalAsiaticPacificCampaign));
            Sprite("Medal Combat Insignia", -150f, -50f, medals, typeof(MedalCombatInsignia0));
            Sprite("Medal Legion Of Merit", 0f, -50f, medals, typeof(MedalLegionOfMerrit));
            Sprite("Medal Of Honor", 150f, -50f, medals, typeof(MedalOfHonor));

            Sprite("Medals Close", 0f, -200f, medals, typeof(DialogInMenuButtonOptionsClose));
            // About and Help are text objects made inline as the parents of their close buttons,
            // which carry the same close script as Options and Medals.
            Sprite("About Close", 0f, -200f, Text("About", 0f, 0f, view).transform, typeof(DialogInMenuButtonOptionsClose));
            Sprite("Help Close", 0f, -200f, Text("Help", 0f, 0f, view).transform, typeof(DialogInMenuButtonOptionsClose));
            Transform exit = Sprite("Exit", 0f, 0f, view).transform;
            Sprite("Exit Yes", -100f, -100f, exit, typeof(DialogInMenuButtonExitYes));
            Sprite("Exit Cancel", 100f, -100f, exit, typeof(DialogInMenuButtonExitCancel));

            // Outside prefab registration, FillBlanks draws on the scene's objects, so game-type
            // fields point at objects made above.
            FillBlanks();
        }

        // A main menu button, in a column on the left.
        static void MenuButton(string name, float y, global::MenuButton.Action action) =>
            Sprite(name, -450f, y, null, typeof(global::MenuButton)).Get<global::MenuButton>()._action = action;
    }
}
