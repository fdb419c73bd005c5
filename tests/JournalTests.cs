/*
 * Drives the journal as a player would: tracking or changing quests, opening and closing the
 * panel, clicking quest lines, then comparing the text that Show renders. xUnit makes a new class
 * instance for each test, so each test gets a fresh scene and manager.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.UI;
using Xunit;
using static Questing.TaskState;

public class JournalTests
{
    readonly JournalScene _scene = new(JournalScene.ExampleStock());

    string Shown => JournalScene.Show(_scene.PanelView.transform);

    void Open() => _scene.PanelView.OpenAsync().Forget();

    void Click(int line) => _scene.List.GetChild(line).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void OpeningListsEachVisibleTrackedQuestAnew()
    {
        // GHOST is secret, so it is tracked but gets no line.
        _scene.Manager.GetOrInitRuntimeTaskById("SWORD");
        _scene.Manager.GetOrInitRuntimeTaskById("GHOST");
        Open();
        // The details view, active in the scene, is closed as the panel opens.
        Assert.Equal("[ ] Find the sword\n", Shown);

        _scene.PanelView.CloseInstantly();
        // RATS gets its line only when the panel is opened again, so the list is rebuilt on
        // opening.
        _scene.Manager.ChangeTaskState("RATS", "RATS", DONE);
        Open();
        Assert.Equal("[ ] Find the sword\n[x] Clear the cellar\n", Shown);
    }

    [Fact]
    public void ClickingALineShowsItsQuestInPlaceOfTheLastOne()
    {
        _scene.Manager.ChangeTaskState("RATS", "RATS", DONE);
        _scene.Manager.ChangeTaskState("SWORD", "SMITH", DONE);
        Open();
        Click(0);
        // The expected text lists RATS first, the order in which the quests were tracked, so this
        // click picks the sword and its details replace the cellar's.
        Click(1);
        // KING, still secret, gets no entry, and the optional gem's title carries an [Optional]
        // prefix.
        Assert.Equal("""
            [x] Clear the cellar
            [ ] Find the sword
            [ ] Find the sword
              About find the sword
              [x] Talk to the smith
                About talk to the smith
              [ ] Search the cave
                About search the cave
                [ ] North tunnel
                  About north tunnel
                [ ] South tunnel
                  About south tunnel
              [ ] [Optional] Find the gem
                About find the gem

            """, Shown);
    }

    [Fact]
    public void ReopeningShowsTheLastClickedQuestWhileItHasALine()
    {
        _scene.Manager.GetOrInitRuntimeTaskById("RATS");
        Open();
        Click(0);
        _scene.PanelView.CloseInstantly();
        _scene.Manager.ChangeTaskState("RATS", "RATS", DONE);
        Open();
        // The details view still shows the cellar quest clicked before closing, now with its DONE
        // state.
        Assert.Equal("[x] Clear the cellar\n[x] Clear the cellar\n  About clear the cellar\n  [x] Kill the rats\n    About kill the rats\n", Shown);

        _scene.PanelView.CloseInstantly();
        // With no tracked quests there are no lines and no details are shown.
        _scene.Manager.SetAllRuntimeQuests(new());
        Open();
        Assert.Equal("", Shown);
    }
}
