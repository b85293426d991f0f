// Stands in for NGUI's UIPopupList: the list of items it offers; no popup is shown.
using System.Collections.Generic;

public class UIPopupList : UIWidgetContainer
{
    public List<string> items = new List<string>();
}
