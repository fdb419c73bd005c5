/*
 * Tests the QuestManager that a full journal scene resolves: tracking stock quests on demand,
 * restoring saved quests, revealing secrets, pushing state changes down a quest tree, answering
 * questions about tasks, and warning on unknown ids. Warnings are captured by redirecting
 * Console.Out around a single call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Questing;
using Xunit;
using static Questing.TaskState;

// The warnings are read from the console, which all tests share.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class QuestManagerTests
{
    /// <summary>
    /// A fresh scene for each test, so no tracked quest or event handler carries over.
    /// </summary>
    readonly QuestManager _quests = new JournalScene(JournalScene.ExampleStock()).Manager;

    /// <summary>
    /// Returns everything written to the console while the action runs; the console is restored
    /// even if the action throws.
    /// </summary>
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void TracksAQuestFromTheStock()
    {
        Assert.False(_quests.IsQuestInitialized("SWORD"));
        // Ids ignore case: "sword", "Sword" and "SWORD" reach the same tracked quest.
        TaskRuntime sword = _quests.GetOrInitRuntimeTaskById("sword");
        Assert.Equal("Find the sword", sword.Title);
        Assert.True(_quests.IsQuestInitialized("Sword"));
        Assert.Same(sword, _quests.GetOrInitRuntimeTaskById("SWORD"));
        // North is found two levels down, and climbing the Parent links leads back to the sword.
        Assert.Same(sword, sword.GetTaskFromChildren("north").GetTopMostTask());

        TaskRuntime dragon = null;
        // An unknown id is logged and gives null, and nothing is tracked.
        Assert.Contains("No stock quest of id DRAGON", Logged(() => dragon = _quests.GetOrInitRuntimeTaskById("DRAGON")));
        Assert.Null(dragon);
        Assert.False(_quests.IsQuestInitialized("DRAGON"));
    }

    [Fact]
    public void RestoresSavedQuestsUnderUpperCasedIds()
    {
        _quests.GetOrInitRuntimeTaskById("SWORD");
        // The saved quest has a lower-case id yet is found by "RATS".
        var saved = new TaskRuntime { Id = "rats" };
        _quests.SetAllRuntimeQuests(new List<TaskRuntime> { saved });
        Assert.Same(saved, _quests.GetRuntimeTaskById("RATS"));
        // Restoring replaces every quest tracked before.
        Assert.False(_quests.IsQuestInitialized("SWORD"));
        // Two ids that differ only in case collide and are rejected.
        Assert.Throws<ArgumentException>(() => _quests.SetAllRuntimeQuests(new List<TaskRuntime> { new() { Id = "a" }, new() { Id = "A" } }));
    }

    [Fact]
    public void RevealsATaskOrAQuestButNeverHides()
    {
        _quests.ChangeSecret("SWORD", "KING", false);
        TaskRuntime sword = _quests.GetRuntimeTaskById("SWORD");
        TaskRuntime king = sword.GetTaskFromChildren("KING");
        Assert.False(king.Secret);
        // Revealing a task also marks both it and its quest as started.
        Assert.True(king.Started && sword.Started);
        _quests.ChangeSecret("SWORD", "KING", true);
        Assert.False(king.Secret);

        _quests.GetOrInitRuntimeTaskById("GHOST");
        Assert.False(_quests.IsQuestDiscovered("GHOST"));
        // A quest is revealed through its own id given as the task, here in lower case.
        _quests.ChangeSecret("GHOST", "ghost", false);
        Assert.True(_quests.IsQuestDiscovered("GHOST"));
    }

    [Fact]
    public void ChangingAStatePushesItDownAndRaisesQuestUpdatedOnce()
    {
        var updates = new List<QuestUpdateData>();
        _quests.QuestUpdated += updates.Add;
        _quests.ChangeTaskState("SWORD", "SWORD", DONE);
        _quests.ChangeTaskState("RATS", "RATS", DONE);
        // The smith change comes after the whole sword was set to DONE.
        _quests.ChangeTaskState("SWORD", "SMITH", DONE);

        TaskRuntime sword = _quests.GetRuntimeTaskById("SWORD");
        // CAVE is ANY, GEM optional and KING secret: the state stops there.
        Assert.Equal(new[] { DONE, DONE, DONE, INCOMPLETE, INCOMPLETE, INCOMPLETE },
            new[] { "SWORD", "SMITH", "CAVE", "NORTH", "GEM", "KING" }.Select(id => sword.GetTaskFromChildren(id).State));
        Assert.Equal(DONE, _quests.GetRuntimeTaskById("RATS").GetTaskFromChildren("KILL").State);
        // Three calls raise two events, each carrying the quest rather than the sub task; the
        // smith change adds none.
        Assert.Equal(new[] { "SWORD", "RATS" }, updates.Select(u => u.task.Id));
        Assert.Same(sword, updates[0].task);
        Assert.Equal(DONE, updates[0].newTaskState);
    }

    [Fact]
    public void UnknownQuestsAndTasksWarnAndChangeNothing()
    {
        var updates = new List<QuestUpdateData>();
        _quests.QuestUpdated += updates.Add;
        // Only the first call names the quest; the other three report an empty object.
        Assert.Contains("Can't update non existing quest DRAGON", Logged(() => _quests.ChangeSecret("DRAGON", "KING", false)));
        Assert.Contains("Object is empty", Logged(() => _quests.ChangeSecret("SWORD", "NOPE", false)));
        Assert.Contains("Object is empty", Logged(() => _quests.ChangeTaskState("DRAGON", "DRAGON", DONE)));
        Assert.Contains("Object is empty", Logged(() => _quests.ChangeTaskState("SWORD", "NOPE", DONE)));
        // Failed changes raise no events.
        Assert.Empty(updates);
    }

    [Fact]
    public void AnswersForATaskOfAQuest()
    {
        _quests.ChangeTaskState("SWORD", "SMITH", DONE);
        Assert.True(_quests.IsTaskFromMainTaskVisible("SWORD", "SMITH"));
        Assert.False(_quests.IsTaskFromMainTaskVisible("SWORD", "KING"));
        Assert.True(_quests.IsTasksTaskStateFromMainTask("SWORD", "SMITH", DONE));
        Assert.False(_quests.IsTasksTaskStateFromMainTask("SWORD", "CAVE", DONE));
        // An unknown task or quest gives null rather than false.
        Assert.Null(_quests.IsTaskFromMainTaskVisible("SWORD", "NOPE"));
        Assert.Null(_quests.IsTasksTaskStateFromMainTask("DRAGON", "SMITH", DONE));
    }

    [Fact]
    public void ListsTrackedQuestsAndThoseInProgress()
    {
        _quests.ChangeTaskState("SWORD", "SMITH", DONE);
        _quests.ChangeTaskState("RATS", "RATS", DONE);
        Assert.Equal(new[] { "SWORD", "RATS" }, _quests.GetAllRuntimeTasks().Select(q => q.Id));
        // A quest with one task done counts as in progress; the cellar, done as a whole, does not.
        Assert.Equal(new[] { "SWORD" }, _quests.GetInProgressTasks().Select(q => q.Id));
    }
}
