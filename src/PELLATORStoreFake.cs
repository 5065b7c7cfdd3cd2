/*
 * Test backend that gives every item a placeholder title, description and price, then reports
 * initialization at once. Each Buy hands the callbacks to the base class and then completes the
 * purchase immediately through Purchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PELLATORStoreFake : PELLATORStoreBase
{
    public override void Init(PELLATORItemBase[] items)
    {
        foreach (var item in items)
        {

            item.Title = "test title";
            item.description = "test description";
            item.price = "$999.99";
        }

        Initialized();
    }

    public override void Buy(PELLATORItemBase i, System.Action<PELLATORItemBase> c, System.Action<PELLATORItemBase> f)
    {
        base.Buy(i, c, f);
        Debug.Log("[DDDSTORE]: fake buying " + i.id);
        Purchase(i);
    }
}
