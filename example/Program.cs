// Does the mod loader's and the game's part, then prints each menu entry with its links.
using System;
using RememberServerPasswordGamepadFix;
using TargetModStandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    static class Program
    {
        static void Main()
        {
            // Set before Load, as the tests do. There, 200 makes the target mod's row land at that
            // height, so 350 should place it between StartGame at 400 and Settings at 300.
            TargetMod.RowHeight = 350;
            TargetMod.Load();
            // Adding the component runs the plug-in's Awake, which applies its patches, just as
            // the mod loader would.
            new GameObject("Loader").AddComponent<Plugin>();

            var startup = new GameObject("Menu").AddComponent<FejdStartup>();
            startup.m_menuList = new GameObject("MenuList");
            string[] names = { "StartGame", "Settings", "Credits", "Exit" };
            var rows = startup.m_menuButtons = new Button[names.Length];
            for (var i = 0; i < rows.Length; ++i)
            {
                var row = new GameObject(names[i]);
                row.transform.SetParent(startup.m_menuList.transform);
                // This gives heights 400, 300, 200 and 100, top to bottom, matching the order of
                // the list.
                row.transform.position.y = 400 - 100 * i;
                rows[i] = row.AddComponent<Button>();
                // The plug-in only rewires links on rows in explicit mode.
                rows[i].navigation.mode = Navigation.Mode.Explicit;
                if (i > 0)
                {
                    rows[i].navigation.selectOnUp = rows[i - 1];
                    rows[i - 1].navigation.selectOnDown = rows[i];
                }
            }

            startup.SetupGui();

            foreach (var button in startup.m_menuButtons)
                Console.WriteLine($"{Name(button)}: up={Name(button.navigation.selectOnUp)}, " +
                    $"down={Name(button.navigation.selectOnDown)}");
        }

        /// <summary>
        /// Null links, such as StartGame's up link, print as -.
        /// </summary>
        static string Name(Component c) => c == null ? "-" : c.gameObject.name;
    }
}
