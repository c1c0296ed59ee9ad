/*
 * Result window for an infinity-forest run. init looks up its buttons and labels by name and binds
 * the two click handlers, SetData writes the wave, score and gold values, and the buttons either
 * restart the run or load the town. SetData and onLocalize both use the references that init
 * stores, so init has to run first.
 */
using UnityEngine;

using Script.UI.Base;
using Script.UI.Common;
using Script.UI.Battle;
using Script.GameSystem.Manager;
using Script.Data.Enum;

namespace Script.UI.StageResult
{
public class InfinityResultWindow : WindowObject
{
    private UIButtonHelper btnGoTown;
    private UIButtonHelper btnRetry;

    private UILabel labelWaveCount;
    private UILabel labelScore;
    private UILabel labelGetGold;


    protected override void init()
    {
        btnGoTown = GetUIContainer.Get<UIButtonHelper>("btnGoTown");
        btnRetry = GetUIContainer.Get<UIButtonHelper>("btnRetry");
        
        labelWaveCount = GetUIContainer.Get<UILabel>("labelWaveCount");
        labelScore = GetUIContainer.Get<UILabel>("labelScore");
        // The gold value label is looked up under the name labelGold, while onLocalize writes its
        // caption to a separate object named labelGetGold.
        labelGetGold = GetUIContainer.Get<UILabel>("labelGold");

        EventDelegate.Add(btnGoTown.onClick, onClickeGoTown);
        EventDelegate.Add(btnRetry.onClick , onClickRetry);
    }

    protected override void destroy()
    {
    }

    protected override void overrideShowWindow(bool show)
    {
    }

    protected override void onLocalize()
    {
        GetUIContainer.Get<UILabel>("labelGetScore").text   = LocalUtil.ToText(E_LocalizeKey.A1172);
        GetUIContainer.Get<UILabel>("labelGetGold").text    = LocalUtil.ToText(E_LocalizeKey.A1173);

        btnGoTown.ButtonText    = LocalUtil.ToText(E_LocalizeKey.A320);
        btnRetry.ButtonText     = LocalUtil.ToText(E_LocalizeKey.A318);
    }

    public void SetData(int waveCount, int score, int gold)
    {
        labelWaveCount.text = string.Format( "Wave {0}", waveCount );
        labelScore.text = score.ToString();
        labelGetGold.text = gold.ToString();
    }

    private void onClickRetry()
    {
        _playEffect(E_SoundPath.BtnSelect01);

        if( QuestManager.Instance != null )
        {
            QuestManager.Instance.StartInfinityForest();
        }

        // Destroys the battle UI after the restart request. When QuestManager is absent, no
        // restart is requested, but the battle UI is still torn down.
        UIManagerSingleton<BattleUIManager>.DestroyUI();
    }

    private void onClickeGoTown()
    {
        _playEffect(E_SoundPath.BtnSelect01);

        // The handler is attached before LoadTown starts, so the result UI is destroyed when the
        // fade-in ends rather than right away.
        LoadingManager.OnFadeInEnd += () =>
        {
            UIManagerSingleton<StageResultUIManager>.DestroyUI();
        };

        LoadingManager.Instance.LoadTown(E_FADE_EFFECT.FadeInOut, true, false);
    }
}
}
