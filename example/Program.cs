/*
 * Runs the game headless from the console. The constructor builds Scenes from Data/cards.tsv, and
 * Start loads a scene, runs FRAMES_PER_LINE frames and prints Show's snapshot. Each typed line
 * goes through Do, which applies a click or a horizontal axis value, runs the same number of
 * frames and prints Show again. Show rebuilds the items list every time it runs, so the numbers in
 * a printout name objects only until the next printout. The loop ends on a quit request, at end of
 * input or on the line "quit".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Talrario
{
    /// <summary>
    /// Runs Talrario on the Unity stand-in: starts a scene, runs the player loop,
    /// prints what the screen shows and turns typed lines into clicks.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// At PlayerLoop.STEP of 1/60 s, this is two seconds of game time per typed line.
        /// </summary>
        public const int FRAMES_PER_LINE = 120;

        public Scenes scenes;
        /// <summary>
        /// Objects numbered in the last printout: item [n] is at index n - 1.
        /// </summary>
        List<GameObject> items = new List<GameObject>();

        public static void Main(string[] args)
        {
            Program program = new Program();
            Console.WriteLine(program.Start(args.Length > 0 ? args[0] : "CollectionScene"));
            string line;
            // quitRequested is tested before ReadLine, so no further line is read once the game
            // asks to quit.
            while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine(program.Do(line));
            }
        }

        public Program()
        {
            scenes = new Scenes(Path.Combine(AppContext.BaseDirectory, "Data", "cards.tsv"));
        }

        public string Start(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
            PlayerLoop.Frames(FRAMES_PER_LINE);
            return Show();
        }

        // Takes one typed line: click N, left, right.
        public string Do(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Only 1 to items.Count is accepted; with four items listed, "click 0" and "click 5"
            // fall through to the unknown-line reply.
            if (words.Length == 2 && words[0] == "click" && int.TryParse(words[1], out int n) && n >= 1 && n <= items.Count)
            {
                PlayerLoop.Click(items[n - 1]);
            }
            else if (words.Length == 1 && (words[0] == "left" || words[0] == "right"))
            {
                // PlayerLoop.Frame clears the axes at its end, so this value holds only for the
                // first of the frames run below.
                Input.SetAxis("Horizontal", words[0] == "left" ? -1 : 1);
            }
            else
            {
                // An unknown line returns before any frame runs, so the game state is unchanged.
                return "Unknown: '" + line + "'. Lines: click N, left, right, quit";
            }
            PlayerLoop.Frames(FRAMES_PER_LINE);
            return PlayerLoop.quitRequested ? "Quit." : Show();
        }

        // What the screen shows: texts, the turn indicator's side, then numbered buttons, cards and tiles.
        public string Show()
        {
            items.Clear();
            List<string> lines = new List<string> { "== " + SceneManager.GetActiveScene().name };
            foreach (Component label in Object.FindObjectsOfType<Text>().Cast<Component>().Concat(Object.FindObjectsOfType<TextMesh>()))
            {
                // Text inside a card is left out here because Describe prints cards.
                if (label.GetComponentInParent<UICardComponent>() == null)
                {
                    lines.Add(label.name + ": " + (label is Text text ? text.text : ((TextMesh)label).text));
                }
            }
            TurnIndicatorComponent indicator = Object.FindObjectOfType<TurnIndicatorComponent>();
            if (indicator)
            {
                float x = indicator.transform.position.x;
                // Anything from -1 to 1 reads as none, as at the indicator's start position of x 0
                // set by Scenes.
                lines.Add(indicator.name + ": " + (x < -1 ? "Player1" : x > 1 ? "Player2" : "none"));
            }
            foreach (Button button in Object.FindObjectsOfType<Button>())
            {
                // Disabled buttons are still numbered, but PlayerLoop.Click presses only
                // interactable ones.
                lines.Add(Item(button.gameObject) + button.name + (button.interactable ? "" : " (disabled)"));
            }
            HashSet<UICardComponent> shown = new HashSet<UICardComponent>();
            foreach (UIDeckComponent deck in Object.FindObjectsOfType<UIDeckComponent>())
            {
                lines.Add(deck.name + ":");
                // shown keeps each card to one line. A card that is destroyed, inactive, already
                // printed or still listed by a deck it has left is skipped here, and a card on a
                // tile is printed under the tile only if no deck printed it.
                foreach (UICardComponent card in deck.cards.Where(c => c && c.currentDeck == deck && c.gameObject.activeInHierarchy && shown.Add(c)))
                {
                    lines.Add("  " + Item(card.gameObject) + Describe(card));
                }
            }
            // Sorted by row, then column, so tile numbers follow board order; each tile is
            // expected to have a TileHighlight child.
            foreach (TileComponent tile in Object.FindObjectsOfType<TileComponent>().OrderBy(t => t.y).ThenBy(t => t.x))
            {
                bool highlighted = tile.transform.Find("TileHighlight").gameObject.activeSelf;
                lines.Add(Item(tile.gameObject) + "tile " + tile.x + "," + tile.y + (highlighted ? " (highlighted)" : ""));
                UICardComponent card = tile.card ? tile.card.GetComponent<UICardComponent>() : null;
                if (card && shown.Add(card))
                {
                    lines.Add("  " + Item(card.gameObject) + Describe(card));
                }
            }
            return string.Join(Environment.NewLine, lines);
        }

        string Item(GameObject target)
        {
            // The third target added gives "[3] ".
            items.Add(target);
            return "[" + items.Count + "] ";
        }

        static string Describe(UICardComponent card)
        {
            // A card showing its back, or with a rotation still pending, reads as hidden, so
            // values are printed only once the card has settled.
            if (!card.frontVisible || card.targetRotation != null)
            {
                return "card (hidden)";
            }
            Transform values = card.transform.Find("Values");
            // Follows the child names built by Scenes.BuildCardPrefab; for example, values 1, 2, 3
            // and 4 with the red background active give "card 1 2 3 4 red".
            string text = "card " + string.Join(" ", new[] { "TopValue", "RightValue", "BottomValue", "LeftValue" }
                .Select(side => values.Find(side).GetComponent<TextMesh>().text));
            text += card.transform.Find("Backgrounds").Find("BlueBackGround").gameObject.activeSelf ? " blue" : " red";
            Transform info = card.transform.Find("OptionalInfo");
            if (info.Find("CardLabel").gameObject.activeSelf)
            {
                text += " \"" + info.Find("CardLabel").GetComponent<TextMesh>().text + "\"";
            }
            if (info.Find("CardCount").gameObject.activeSelf)
            {
                text += " " + info.Find("CardCount").Find("CountValue").GetComponent<TextMesh>().text;
            }
            return text + (info.Find("New").gameObject.activeSelf ? " new" : "");
        }
    }
}
