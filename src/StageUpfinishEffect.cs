/*
 * Plays a staged reveal: a label scales in, then an icon, then the panel's children appear one at
 * a time, and finally the confirm button shows. The steps are chained through tween onFinished
 * callbacks wired once in Init, which Reset runs on its first call. Reset should precede Play so
 * the clip origin is captured and every part is hidden and rewound. Play computes a taller clip
 * target from the grid's child count and starts the first tween.
 */
using System;
using System.Collections;
using UnityEngine;

public class StageUpfinishEffect : MonoBehaviour
{
    public GameObject stageUpLab;
    public TweenScale staheUpLabTs;
    public GameObject stageIcon;
    public TweenScale stageIconTs;
    public GameObject btnConfirm;
    public UIGrid grid;
    public UIPanel gridPanel;
    public float speedScroll = 1f;
    public float cellInterval = 0.3f;

    float originCenterY, originSizeY;
    float targetCenterY, targetSizeY;

    bool initFinish = false;

    void Init()
    {
        // Recorded once, before any change, so each Reset restores the panel to these values.
        originCenterY = gridPanel.baseClipRegion.y;
        originSizeY = gridPanel.baseClipRegion.w;

        staheUpLabTs.onFinished.Add(new EventDelegate(() =>
        {
            stageIcon.gameObject.SetActive(true);
            stageIconTs.PlayForward();
        }));

        stageIconTs.onFinished.Add(new EventDelegate(() =>
        {
            StartCoroutine(PlayGrid(() =>
            {
                btnConfirm.gameObject.SetActive(true);
            }));
        }));

        initFinish = true;
    }

    public void Reset()
    {
        if (!initFinish)
        {
            Init();
        }

        stageUpLab.SetActive(false);
        stageIcon.SetActive(false);
        btnConfirm.SetActive(false);
        grid.gameObject.SetActive(false);

        staheUpLabTs.ResetToBeginning();
        stageIconTs.ResetToBeginning();

        gridPanel.baseClipRegion = new Vector4(gridPanel.baseClipRegion.x, originCenterY, gridPanel.baseClipRegion.z, originSizeY);
    }

    public void Play()
    {
        // With cellHeight 100 and 4 children, sizeIncrease is 430, so the centre target rises by
        // 215 and the height target by 430.
        float sizeIncrease = grid.cellHeight * grid.transform.childCount + 30;
        targetCenterY = gridPanel.baseClipRegion.y + sizeIncrease / 2;
        targetSizeY = gridPanel.baseClipRegion.w + sizeIncrease;

        staheUpLabTs.gameObject.SetActive(true);
        staheUpLabTs.PlayForward();
    }

    IEnumerator PlayGrid(Action call)
    {
        for (int i = 0; i < gridPanel.transform.childCount; i++)
        {
            gridPanel.transform.GetChild(i).gameObject.SetActive(false);
        }

        gridPanel.gameObject.SetActive(true);

        for (int i = 0; i < gridPanel.transform.childCount; i++)
        {
            gridPanel.transform.GetChild(i).gameObject.SetActive(true);
            // With cellInterval 0.3 and 5 children, the button appears about 1.5 seconds after the
            // icon tween ends.
            yield return new WaitForSeconds(cellInterval);
        }
        
        if (call != null) call();
    }
}
