/*
 * Starts the boss sequence once, when the player or an enemy with BossAI enters the trigger after
 * any preceding wall trigger has ended. It shows the boss cut scene and, outside LevelIsTime
 * scenes, plays the boss music.
 */
using UnityEngine;
using Script.GameSystem.Manager;

public class ShowBossHPTrigger : MonoBehaviour {

    [SerializeField] private WallTrigger preWall;
    private bool isPass = false;

    private void OnTriggerEnter(Collider col)
    {
		if(preWall != null && !preWall.IsEnd)
        {
			return;
		}
        if (!isPass)
        {
            if (col.tag == "Player" || (col.tag == "Enemy" && col.GetComponent<BossAI>() != null))
            {
                // isPass is set before the StageManager check, so the trigger stays spent even
                // when no StageManager exists.
                isPass = true;
                if(StageManager.Instance != null)
                {
                    StageManager.Instance.ShowBossCutScene();
                    if(!LoadingManager.LevelIsTime)
                    {
                        SoundManager.Instance.PlayBgm("BGM/BGM_Boss_01");    
                    }
                }
            }
        }
    }
}
