/*
 * Shows one collection view at a time: every enabled view is disabled and hidden, then the view
 * whose category matches is enabled. Tab clicks map their option text to a category.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionContainerView : ContainerView
{
    public List<LobbyCollectionView> view;

    public CollectionContainerView() : base()
    {
    }

    public override void ShowCategory(int category)
    {
        // Views are reset before the lookup, so an unknown category leaves every view hidden and
        // only logs an error.
        ResetView();

        var findView = view.Find(x => (int)x.category == category);

        if (findView == null)
        {
            ArchLogger.Error("[CollectionContainerView.open] view is null : {0}", category);
            return;
        }

        findView.Enable();
    }

    private void ResetView()
    {
        foreach (var v in view)
        {
            if (v.IsEnabled())
            {
                v.Disable();
                v.gameObject.SetActive(false);
            }
        }
    }

    public void OnSelctTab(ButtonProperty property)
    {
        // Option texts other than the three listed are ignored.
        switch (property.optionText)
        {
            case "inven":
                ShowCategory((int)CollectionCategory.Inven);
                break;
            case "housing":
                ShowCategory((int)CollectionCategory.Housing);
                break;
            case "story":
                ShowCategory((int)CollectionCategory.Story);
                break;
        }
    }
}
