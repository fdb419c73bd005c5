/*
 * Builds the whole quest journal in code and runs it. It makes a clickable quest-line prefab, a
 * task prefab that nests itself, a closed panel holding a list root and a details view, and a
 * scene context whose installer is handed the stock and the panel. Private serialized fields are
 * filled by reflection through Serialize, all before the context runs. Show renders an active
 * subtree as indented text so that tests can compare it, and ExampleStock with Entry supplies the
 * quest data.
 */
using System.Reflection;
using Architecture;
using Questing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The journal scene as the engine loads it: prefabs, the panel (closed) with its list and details view,
/// serialized fields set, then the scene context run with QuestInstaller.
/// </summary>
public class JournalScene
{
    /// <summary>
    /// The container's single QuestManager, taken after the context has run.
    /// </summary>
    public readonly QuestManager Manager;
    public readonly QuestPanelUI Panel;
    /// <summary>
    /// The ViewMono on the panel object; opening it activates the panel and everything under it
    /// that is itself active.
    /// </summary>
    public readonly ViewMono PanelView;
    /// <summary>
    /// Root under which the quest lines sit; callers pick a line by child index.
    /// </summary>
    public readonly Transform List;

    public JournalScene(QuestsStock stock)
    {
        var linePrefab = new GameObject("QuestLine");
        var line = linePrefab.AddComponent<QuestsChooserLineButtonUI>();
        // The Button is what a test or the example clicks through onClick to choose a quest.
        linePrefab.AddComponent<Button>();
        line.toggleTextSpriteMonoUI = linePrefab.AddComponent<ToggleTextSpriteMonoUI>();
        line.TMPText = linePrefab.AddComponent<TextMeshProUGUI>();

        var taskPrefab = new GameObject("Task");
        var task = taskPrefab.AddComponent<TaskUI>();
        Serialize(task, "TMPSummary", taskPrefab.AddComponent<TextMeshProUGUI>());
        Serialize(task, "CompletedCheckmark", taskPrefab.AddComponent<Toggle>());
        Serialize(task, "TMPDesc", new GameObject("Description", taskPrefab.transform).AddComponent<TextMeshProUGUI>());
        Serialize(task, "SubTaskListContent", new GameObject("SubTasks", taskPrefab.transform).transform);
        // The prefab points at itself so sub tasks nest to any depth; Instantiate remaps a
        // reference into the copied tree, so each copy points at that copy.
        Serialize(task, "SubTaskPrefab", task);

        var panel = new GameObject("QuestPanel");
        // Deactivated before any component is added, so Awake and OnEnable of the panel, the
        // details view and their behaviours wait until the panel is first opened.
        panel.SetActive(false);
        PanelView = panel.AddComponent<ViewMono>();
        Panel = panel.AddComponent<QuestPanelUI>();
        List = new GameObject("List", panel.transform).transform;

        // Info stays active itself, so it becomes active in the hierarchy together with the panel.
        var info = new GameObject("Info", panel.transform);
        var single = info.AddComponent<SingleQuestUI>();
        Serialize(single, "TMPTitle", info.AddComponent<TextMeshProUGUI>());
        Serialize(single, "CompletedCheckmark", info.AddComponent<Toggle>());
        Serialize(single, "TMPDesc", new GameObject("Description", info.transform).AddComponent<TextMeshProUGUI>());
        // Content takes a GameObject while SubTaskListContent takes a Transform; SetValue throws
        // ArgumentException if a value does not fit the field's type.
        Serialize(single, "Content", new GameObject("Tasks", info.transform));
        Serialize(single, "TaskPrefab", task);

        Serialize(Panel, "InfoViewMono", info.AddComponent<ViewMono>());
        Serialize(Panel, "ListContent", List.gameObject);
        Serialize(Panel, "QuestLinePrefab", line);
        Serialize(Panel, "SingleQuestUI", single);

        // Run calls InstallBindings, which reads these fields, and then Initialize, so every
        // Serialize call must come before it.
        var installer = new GameObject("Installer").AddComponent<QuestInstaller>();
        Serialize(installer, "QuestsStock", stock);
        Serialize(installer, "QuestPanelUI", Panel);
        var context = new GameObject("SceneContext").AddComponent<SceneContext>();
        context.Installers.Add(installer);
        context.Run();
        // Resolve returns the instance created during Run, not a new one.
        Manager = context.Container.Resolve<QuestManager>();
    }

    /// <summary>
    /// Finds only non-public instance fields that the target's own type declares; a public,
    /// inherited private or misspelt field gives null, and SetValue then throws
    /// NullReferenceException.
    /// </summary>
    static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Each active text and toggle below the transform, one a line, indented under its parent's.</summary>
    public static string Show(Transform transform, string indent = "")
    {
        // An inactive object hides its whole subtree, even children that are active themselves, so
        // a closed panel gives "".
        if (!transform.gameObject.activeSelf) return "";
        // The Toggle wins over ToggleTextSpriteMonoUI; an object with neither gets no check mark.
        bool? on = transform.GetComponent<Toggle>()?.isOn ?? transform.GetComponent<ToggleTextSpriteMonoUI>()?.IsOn;
        // E.g. a Toggle that is on with the text "Kill the rats" gives "[x] Kill the rats";
        // missing text adds nothing.
        string text = (on == null ? "" : on.Value ? "[x] " : "[ ] ") + transform.GetComponent<TextMeshProUGUI>()?.text;
        string shown = text == "" ? "" : indent + text + "\n";
        for (int i = 0; i < transform.childCount; i++)
            shown += Show(transform.GetChild(i), text == "" ? indent : indent + "  ");
        return shown;
    }

    /// <summary>A few quests: nested tasks, an optional task, a secret task and a secret quest.</summary>
    public static QuestsStock ExampleStock() => new QuestsStock
    {
        Quests =
        {
            Entry("SWORD", "Find the sword", TaskType.SEQUENTIAL, false, false,
                Entry("SMITH", "Talk to the smith"),
                Entry("CAVE", "Search the cave", TaskType.ANY, false, false, Entry("NORTH", "North tunnel"), Entry("SOUTH", "South tunnel")),
                Entry("GEM", "Find the gem", optional: true),
                Entry("KING", "Tell the king", secret: true)),
            Entry("RATS", "Clear the cellar", TaskType.ALL, false, false, Entry("KILL", "Kill the rats")),
            Entry("GHOST", "The ghost", secret: true)
        }
    };

    /// <summary>A designed quest or task; the children follow the flags.</summary>
    public static TaskStockBaseEntry Entry(string id, string title, TaskType type = TaskType.ALL, bool secret = false,
        bool optional = false, params TaskStockBaseEntry[] children) =>
        new TaskStockBaseEntry { Id = id, Title = title, Description = "About " + title.ToLower(), TaskType = type,
            Secret = secret, Optional = optional, ChildTasks = new(children) };
}
