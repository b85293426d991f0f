/*
 * Drives one unit-test UI slot for a troop type, holding its chosen level and whether it is
 * selected. Init must be called first: it stores the type and barracks and adds click handlers to
 * the three buttons. Selecting replaces every troop in the simulation with five new troops of this
 * type from the barracks; raising or lowering the level applies it to every entity tagged with the
 * type, refreshes their display and the window's portrait, then redraws this slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitTestSlotController : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel levelLabel;
    public GameObject increaseLevelButton;
    public GameObject decreaseLevelButton;
    public GameObject selectButton;

    TagEnum m_type;
    EntityController m_barracks;
    int m_level;
    bool m_isSelected;

    public void Init( TagEnum type, EntityController barracks )
    {
        m_type = type;
        m_barracks = barracks;
        m_level = 1;
        // A fresh slot starts at level 1 and unselected, so UpdateUI shows only the select button.
        m_isSelected = false;

        // Each call to Init adds another InputHandler to each button.
        InputHandler increaseHandler = increaseLevelButton.AddComponent( "InputHandler" ) as InputHandler;
        increaseHandler.OnClickEventCallback += (() =>
        {
            // Level stays within 1 and TroopConfig's maximum for this type.
            if ( m_level < TroopConfig.GetMaxLevel( m_type ) )
            {
                m_level++;
                UpdateTroopDisplay();
                UpdateUI();
            }
        });
        InputHandler decreaseHandler = decreaseLevelButton.AddComponent( "InputHandler" ) as InputHandler;
        decreaseHandler.OnClickEventCallback += (() =>
        {
            if ( m_level > 1 )
            {
                m_level--;
                UpdateTroopDisplay();
                UpdateUI();
            }
        });

        InputHandler selectHandler = selectButton.AddComponent( "InputHandler" ) as InputHandler;
        selectHandler.OnClickEventCallback += (() =>
        {
            // The window clears all slots' selection first, so only this slot ends up selected.
            WinMgr.GetInstance().unitTestWin.ResetSelected();
            m_isSelected = true;

            List<EntityController> oldTroops = new List<EntityController>();
            // The troop list is copied before removal, so RemoveFromSimulation is not called while
            // enumerating the query's own collection.
            oldTroops.AddRange( Main.GetInstance().tagQuery.Get( TagEnum.troop ) );
            foreach ( var troop in oldTroops )
            {
                Main.GetInstance().RemoveFromSimulation( troop );
            }
            // Five troops of the selected type are spawned from the stored barracks.
            for ( int i = 0; i < 5; i++ )
            {
                Util.AddTroopToSimulation( m_barracks, m_type, TroopCampHelper.MethodToFormation.MOVE, false );
            }
            WinMgr.GetInstance().unitTestWin.UpdateUI();

            WinMgr.GetInstance().unitTestWin.UpdateUnitPortrait( m_type, m_level );
        });
    }

    public void SetSelected( bool active )
    {
        m_isSelected = active;
    }

    void UpdateTroopDisplay()
    {
        // Applies the level to every entity tagged with this slot's type, not only the ones
        // spawned by this slot.
        using ( var enumerator = Main.GetInstance().tagQuery.Get( m_type ).GetEnumerator() )
        {
            while ( enumerator.MoveNext() )
            {
                var troop = enumerator.Current;
                troop.SetLevel( m_level );

                // Resets each troop to the idle display state and invalidates its display so the
                // new level is redrawn.
                troop.ChangeDisplayState( TagEnum.idle, TagEnum.n );
                troop.display.InvalidateDisplay();
            }
        }

        WinMgr.GetInstance().unitTestWin.UpdateUnitPortrait( m_type, m_level );
    }

    public void UpdateUI()
    {
        string displayName = TroopConfig.GetDisplayName( m_type, m_level );
        titleLabel.text = displayName;

        // Level label and level buttons appear only while selected; the select button shows only
        // when not selected.
        if ( m_isSelected )
        {
            selectButton.SetActive( false );
            levelLabel.gameObject.SetActive( true );
            increaseLevelButton.gameObject.SetActive( true );
            decreaseLevelButton.gameObject.SetActive( true );

            levelLabel.text = m_level.ToString();
        }
        else
        {
            selectButton.SetActive( true );
            levelLabel.gameObject.SetActive( false );
            increaseLevelButton.gameObject.SetActive( false );
            decreaseLevelButton.gameObject.SetActive( false );
        }
    }
}
