using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-ins are static: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a new scene through the host, with the same commands a player types, and keeps
/// all that is printed.
/// </summary>
public abstract class Play {
    protected readonly StringWriter output = new StringWriter();
    protected Host host;

    protected Play() {
        Console.SetOut(output);
        host = new Host();
    }

    protected bool Run(params string[] commands) {
        return commands.All(command => host.Command(command));
    }

    /// <summary>
    /// From the main menu to a game of pack, level and difficulty (Easy, Medium or Hard).
    /// </summary>
    protected void StartGame(int pack, int level, string difficulty) {
        Run("click ButtonStart", "wait 20", "click Pack" + pack, "wait 20", "click Level" + level, "wait 20", "click Button" + difficulty, "wait 20");
    }

    /// <summary>
    /// The hint flick on pack 1 level 1: the piece at (110, -550) knocks the computer's piece off.
    /// </summary>
    protected void FlickHint() {
        Run("down 110 -550", "move 100 -400", "move 0 550", "wait 10", "up 0 550", "wait 150");
    }

    protected static string Sprite(string name) {
        return GameObject.Find(name).GetComponent<tk2dSprite>().spriteName;
    }

    /// <summary>
    /// The star shown on a level's button, or "hidden".
    /// </summary>
    protected string Star(int level) {
        GameObject star = host.menu.goLevels[level - 1].transform.GetChild(0).gameObject;
        return star.activeInHierarchy ? star.GetComponent<tk2dSprite>().spriteName : "hidden";
    }

    protected static Vector3 Position(string name) {
        return GameObject.Find(name).transform.position;
    }

    protected string[] Pieces() {
        return host.Show().Split('\n').Where(line => line.Contains("(Clone)")).Select(line => line.Trim()).ToArray();
    }

    protected T Get<T>(string field) {
        return (T)Field(field).GetValue(host.menu);
    }

    protected void Set(string field, object value) {
        Field(field).SetValue(host.menu, value);
    }

    private static FieldInfo Field(string name) {
        return typeof(MainMenu).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }
}
