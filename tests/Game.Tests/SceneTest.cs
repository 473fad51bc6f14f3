using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in and the scripts keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene with the scripts' static fields at their initial values,
/// and fails if a script threw or logged an error while it ran.
/// </summary>
public abstract class SceneTest : IDisposable
{
    static List<(FieldInfo field, object initial)> statics;
    protected static readonly string StatsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    protected SceneTest()
    {
        Host.Reset();
        if (statics == null)
            statics = typeof(MenuScript).Assembly.GetTypes()
                .Where(t => !t.IsGenericTypeDefinition && !t.IsDefined(typeof(CompilerGeneratedAttribute)))
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => (f, f.GetValue(null))).ToList();
        foreach (var (field, initial) in statics)
            field.SetValue(null, initial == null || initial is string || initial.GetType().IsValueType
                ? initial : Activator.CreateInstance(initial.GetType()));
        if (Directory.Exists(StatsFolder)) Directory.Delete(StatsFolder, true);
        Directory.CreateDirectory(StatsFolder);
        typeof(GameStats).GetField("appdata_dualtron", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, Path.Combine(StatsFolder, "stats"));
    }

    protected GenericCheckpointMasterScript checkpoint;

    /// <summary>A level with the Camera and an initial checkpoint that records play events, and more.</summary>
    protected void Level(Action build)
    {
        Host.Build(() =>
        {
            Scene.Camera();
            checkpoint = Scene.Checkpoint("Start", Scene.Object("Section").transform, initial: true);
            build();
        });
        Host.Frame();
    }

    /// <summary>Equal within the engine's tolerance for vectors.</summary>
    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(expected == actual, "expected " + expected + ", got " + actual);
    }

    public virtual void Dispose()
    {
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
