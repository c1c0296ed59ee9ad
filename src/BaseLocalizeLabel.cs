/*
 * Registers each label in a static list from Awake until OnDestroy, so a single call to the static
 * OnLocalize re-runs onLocalize on every registered subclass. Each label also localizes itself
 * once when it wakes.
 */
using System.Collections.Generic;

public abstract class BaseLocalizeLabel : FindComponent
{
    private static List<BaseLocalizeLabel> list = new List<BaseLocalizeLabel>();

    protected virtual void Awake()
    {
        list.Add(this);
        this.updateLocalize();
    }

    protected virtual void OnDestroy()
    {
        list.Remove(this);
    }

    private void updateLocalize()
    {
        this.onLocalize();
    }
    
    protected abstract void onLocalize();
    
    public static void OnLocalize()
    {
        // The loop indexes by Count and skips null entries rather than removing them.
        for (int i = 0; i < list.Count; i++)
        {
            BaseLocalizeLabel label = list[i];

            if (label != null)
            {
                label.updateLocalize();
            }
        }
    }
}
