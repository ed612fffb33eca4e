/*
 * Builds the menu scene under one root canvas: a MenuManager and the panels it opens and closes by
 * the object names used in these strings. The main menu, missions page, shop, message box and
 * language popup are built here, then Garage, Menus, DailyRewards and GemMine add their parts to
 * the same canvas. Buttons reach menus through MenuManager.Instance by name, so renaming a panel
 * means renaming every string that opens or closes it.
 */
using UnityEngine;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// "GUI", the menu scene: the menu manager and its menus, each an object named as the
    /// [MenuName] fields name it. The main menu opens first.
    /// </summary>
    public static class GuiScene
    {
        public const string Name = "GUI";

        public static void Build()
        {
            // A null parent makes the canvas a root object, and every menu below hangs from its
            // transform.
            var canvas = Ui.Panel("Canvas", null);
            var menuManager = canvas.AddComponent<MenuManager>();
            // Both values must match panel names made below: "MainMenu" here and "MessageBox"
            // further down.
            menuManager.StartMenu = "MainMenu";
            menuManager.MessageBoxMenu = "MessageBox";

            var main = Ui.Panel("MainMenu", canvas.transform, false).transform;
            Ui.Text("Title", main, "Main Menu");
            Ui.Button<UIButton>("Play", main, "Play", () => { MenuManager.Instance.OpenMenu("Missions"); });
            Ui.Button<UIButton>("Shop", main, "Shop", () => { MenuManager.Instance.OpenMenu("Shop"); });

            var missions = Ui.Panel("Missions", canvas.transform, false).transform;
            Ui.Text("Title", missions, "Missions");
            Missions.Menu(missions);
            Endless.Menu(missions); OilRig.Menu(missions);
            Battle.TutorialButtons(missions);
            // Back closes this page by name rather than opening the main menu.
            Ui.Button<UIButton>("Back", missions, "Back", () => { MenuManager.Instance.CloseMenu("Missions"); });

            BuildShop(canvas.transform);

            var box = Ui.Panel("MessageBox", canvas.transform, false).transform;
            menuManager.MessageTitle = Ui.Text("Title", box, "");
            menuManager.MessageText = Ui.Text("Message", box, "");
            // The Yes, No and Okay buttons get no click action here; they are only handed to the
            // MenuManager.
            menuManager.YesButton = Ui.Button<UIButton>("Yes", box, "Yes");
            menuManager.NoButton = Ui.Button<UIButton>("No", box, "No");
            menuManager.OkayButton = Ui.Button<UIButton>("Okay", box, "Okay");
            var language = Ui.Panel("LanguagePopup", canvas.transform, false).transform;
            Ui.Text("Title", language, "Language");
            Ui.Button<UIButton>("Close", language, "Close", () => { MenuManager.Instance.CloseMenu("LanguagePopup"); });
            Garage.Build(canvas.transform);
            // Menus.Build looks up "MainMenu" among the canvas's children, so it must run after
            // that panel exists. Its click-sound pass reaches only the buttons present when it
            // runs.
            Menus.Build(canvas.transform);
            DailyRewards.Build(canvas.transform);
            GemMine.Build(canvas.transform);
        }

        /// <summary>
        /// The shop: tabs switching its pages, the page's name shown in the title.
        /// </summary>
        static void BuildShop(Transform canvas)
        {
            var shop = Ui.Panel("Shop", canvas, false);
            var pages = shop.AddComponent<UISwitchMenu>();
            pages.PageExpressions = new[] { new PageExpressionInfo { PageExpression = "Shop: {CurrentName} ({Current}/{Total})", PageText = Ui.Text("Title", shop.transform, "") } };
            pages.UIButtons = new[] { Ui.Button<UIButton>("GoldTab", shop.transform, "Gold"), Ui.Button<UIButton>("CashTab", shop.transform, "Cash") };
            // Tabs and pages are listed in the same order, GoldTab with Gold at index 0 and
            // CashTab with Cash at index 1. The casts assume that Ui.Panel gives its objects a
            // RectTransform.
            pages.Menus = new[] { (RectTransform)Ui.Panel("Gold", shop.transform).transform, (RectTransform)Ui.Panel("Cash", shop.transform).transform };
            Ui.Text("Offer", pages.Menus[0], "Gold packs");
            Ui.Text("Offer", pages.Menus[1], "Cash packs");
            Ui.Button<UIButton>("Back", shop.transform, "Back", () => { MenuManager.Instance.CloseMenu("Shop"); });
            // Store.BuildShop adds its parts after the tabs, pages and Back button.
            Store.BuildShop(shop.transform);
        }
    }
}
