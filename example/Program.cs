/*
 * Runs the example journal once, printing every QuestUpdated event and the panel's text after it
 * opens, after a quest line is clicked and after a reopen.
 */
using System;
using Cysharp.Threading.Tasks;
using Questing;
using UnityEngine.UI;

var scene = new JournalScene(JournalScene.ExampleStock());
QuestManager quests = scene.Manager;
quests.QuestUpdated += update => Console.WriteLine($"QuestUpdated: {update.task.Id} is {update.newTaskState}");
void ShowPanel(string title) => Console.Write($"== {title}\n{JournalScene.Show(scene.PanelView.transform)}");

quests.ChangeTaskState("sword", "SMITH", TaskState.DONE);
quests.ChangeSecret("SWORD", "KING", false);
quests.ChangeTaskState("RATS", "RATS", TaskState.DONE);
quests.GetOrInitRuntimeTaskById("GHOST");
// DRAGON is in no stock, so only a warning is printed.
quests.ChangeTaskState("DRAGON", "DRAGON", TaskState.DONE);

scene.PanelView.OpenAsync().Forget();
ShowPanel("The journal opens");
// Clicks the first quest in the list to fill the details view.
scene.List.GetChild(0).GetComponent<Button>().onClick.Invoke();
ShowPanel("Find the sword is clicked");
// Closing first makes the next OpenAsync activate the panel again and show the cave change.
scene.PanelView.CloseInstantly();
quests.ChangeTaskState("SWORD", "CAVE", TaskState.DONE);
scene.PanelView.OpenAsync().Forget();
ShowPanel("The cave is searched and the journal reopens");
