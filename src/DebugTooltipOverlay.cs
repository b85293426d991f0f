/*
 * On each physics step, shows the selected object's debug tooltip in the label, or empties the
 * label when the selection is null or is not an EntityController.
 */
using UnityEngine;

public class DebugTooltipOverlay : MonoBehaviour
{
    [SerializeField]
    UILabel m_label;

    void FixedUpdate()
    {
        EntityController selectedObject = Main.GetInstance().inputHandler.SelectedObject
            as EntityController;

        m_label.text = selectedObject == null ? string.Empty : selectedObject.GetDebugTooltip();
    }
}
