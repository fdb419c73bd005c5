using UnityEngine;
using Zenject;

namespace Questing
{
    /// <summary>
    /// Run by the scene context: QuestManager is bound before the panel, so it is initialized before
    /// the panel lists its quests.
    /// </summary>
    public class QuestInstaller : MonoInstaller
    {
        [SerializeField] private QuestsStock QuestsStock;
        [SerializeField] private QuestPanelUI QuestPanelUI;

        public override void InstallBindings()
        {
            Container.BindInstance(QuestsStock);
            Container.BindInterfacesAndSelfTo<QuestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<QuestPanelUI>().FromInstance(QuestPanelUI);
        }
    }
}
