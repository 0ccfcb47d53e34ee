// Stand-in for NGUI's example inventory: item databases, items, an equipment that holds one item
// per slot, and the item slot widget that shows an item's name.
using System.Collections.Generic;
using UnityEngine;

public class InvBaseItem
{
    public enum Slot { None, Weapon, Shield, Body, Head, Hands, Feet, Trinket }

    public int id;
    public string name;
    public Slot slot;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

public class InvGameItem
{
    public enum Quality { Worst, Broken, Poor, Plain, Fair, Good, Fine, Superior, Rare, Heroic, Mythic, Unique }

    public InvGameItem(int id, InvBaseItem baseItem)
    {
        this.id = id;
        this.baseItem = baseItem;
    }

    public int id { get; }
    public InvBaseItem baseItem { get; }
    public Quality quality = Quality.Plain;
    public int itemLevel = 1;

    public string name { get { return quality + " " + baseItem.name + " (level " + itemLevel + ")"; } }
}

public class InvDatabase : MonoBehaviour
{
    private static readonly List<InvDatabase> databases = new List<InvDatabase>();

    public List<InvBaseItem> items = new List<InvBaseItem>();

    /// <summary>The databases in the scene.</summary>
    public static List<InvDatabase> list
    {
        get
        {
            databases.RemoveAll(d => d == null);
            return databases;
        }
    }

    private void OnEnable() { if (!databases.Contains(this)) databases.Add(this); }
    private void OnDisable() { databases.Remove(this); }

    public static InvBaseItem FindByID(int id)
    {
        foreach (InvDatabase db in list)
            foreach (InvBaseItem item in db.items)
                if (item.id == id) return item;
        return null;
    }
}

public class InvEquipment : MonoBehaviour
{
    private readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    public InvGameItem Equip(InvGameItem item)
    {
        return Replace(item.baseItem.slot, item);
    }

    /// <summary>Puts the item in the slot and hands back the one it held.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        InvGameItem previous = GetItem(slot);
        if (item == null) equipped.Remove(slot);
        else equipped[slot] = item;
        return previous;
    }

    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        return equipped.TryGetValue(slot, out InvGameItem item) ? item : null;
    }
}

public abstract class UIItemSlot : MonoBehaviour
{
    public UILabel label;

    protected abstract InvGameItem observedItem { get; }
    protected abstract InvGameItem Replace(InvGameItem item);

    /// <summary>Shows the observed item's name, or nothing for an empty slot.</summary>
    private void Update()
    {
        InvGameItem item = observedItem;
        label.text = item != null ? item.name : "";
    }
}
