/*
 * Wraps the program for the tests. The constructor resets the static state that outlives a
 * program, points saves at a new temporary folder unless one is given, seeds the random generator
 * and starts a scene, keeping its printed screen. Do, Click and the line finders work on that
 * text, and Restart rebuilds everything on the same folder and seed. Parallel test runs are turned
 * off because that state is static.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talrario.Tests
{
    /// <summary>
    /// The example's program on a fresh save folder: typed lines in, the printed screen out.
    /// </summary>
    public class Game
    {
        public Program program;
        public string screen;
        public string dataPath;
        int seed;

        public Game(string sceneName = "CollectionScene", string dataPath = null, int seed = 0)
        {
            RuntimeHelpers.RunClassConstructor(typeof(ListUtils).TypeHandle);
            UnityEngine.Random.InitState(this.seed = seed);
            this.dataPath = dataPath ?? Directory.CreateTempSubdirectory("talrario").FullName;
            Application.persistentDataPath = this.dataPath;
            PlayerLoop.quitRequested = false;
            // Drains scene messages left by an earlier program so none reaches this one.
            while (SceneMessages.ReadAndDelete() != null)
            {
            }
            // These static fields outlive a program, so setting them to 0 or null makes each Game
            // start from the same state.
            foreach (var (type, name) in new[] { (typeof(UICardComponent), "OnCardClick"), (typeof(UICardComponent), "OnCardReachedTarget"),
                (typeof(TileComponent), "OnTileClick"), (typeof(TurnIndicatorComponent), "OnTurnIndicatorArrival"), (typeof(CollectionPageComponent), "currentPage") })
            {
                FieldInfo field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
                field.SetValue(null, field.FieldType == typeof(int) ? 0 : null);
            }
            // A test may change the page size, so it is set back here.
            CollectionPageComponent.CARDS_PER_PAGE = 2 * UIDeckComponent.CARDS_PER_ROW_TABLE;
            program = new Program();
            screen = program.Start(sceneName);
        }

        // Restarts the program on the same save folder.
        public Game Restart()
        {
            return new Game("CollectionScene", dataPath, seed);
        }

        public string Do(string line)
        {
            return screen = program.Do(line);
        }

        public string[] Lines(string text)
        {
            return screen.Split(Environment.NewLine).Where(l => l.Contains(text)).ToArray();
        }

        public string Line(string text)
        {
            return Lines(text).FirstOrDefault();
        }

        // Clicks the first numbered item whose line holds the text.
        public string Click(string text)
        {
            string line = Lines(text).First(l => l.TrimStart().StartsWith("["));
            // For "  [3] Accept", the number between "[" and "]" gives "click 3". With no such
            // line, First throws.
            return Do("click " + line.TrimStart().Substring(1, line.TrimStart().IndexOf(']') - 1));
        }

        // Takes the first collection cards left into the hand until it holds 5.
        public void TakeHand()
        {
            while (HandCount() < 5)
            {
                // A line with a quote but no "\" 0/" is a card with copies left, and the first
                // such line is clicked.
                Click(Lines("\"").First(l => !l.Contains("\" 0/")));
            }
        }

        public int HandCount()
        {
            return Section("HandDeck:").Length;
        }

        // The card lines listed under a deck's name.
        public string[] Section(string header)
        {
            // The header must match a whole line; the section is the run of lines after it that
            // are indented by two spaces.
            return screen.Split(Environment.NewLine).SkipWhile(l => l != header).Skip(1).TakeWhile(l => l.StartsWith("  ")).ToArray();
        }
    }
}
