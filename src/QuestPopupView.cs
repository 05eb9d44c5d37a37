/*
 * Popup view that makes one QuestItem per quest dependency under its own transform, from a
 * template prefab, and exposes the made items through Items.
 */
using System.Collections.Generic;
using Engine.DependencyTree;
using UnityEngine;

public class QuestPopupView : PopupBaseView
{
    #pragma warning disable 0649
    [SerializeField] private QuestItem _questItemPrefab;
    #pragma warning restore 0649

    public List<QuestItem> Items { get; private set; }

    public void ShowQuests(List<Dependency> quests)
    {
        // Items is replaced on each call, and items from earlier calls stay in the hierarchy. The
        // template is hidden only after the loop, so the clones take their active state from it as
        // it was before hiding.
        Items = new List<QuestItem>();
        foreach (var quest in quests)
        {
            var item = Instantiate(_questItemPrefab, transform);
            item.Initialize(quest);
            Items.Add(item);
        }
        _questItemPrefab.gameObject.SetActive(false);
    }
}
