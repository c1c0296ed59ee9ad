/*
 * Activates its first child, the result box, once EnemyManager reports all enemies dead, polling
 * every frame until then.
 */
using UnityEngine;

public class ResultBoxHelper : MonoBehaviour 
{
    private GameObject resultBox;
    private bool once;

    void Awake()
    {
        resultBox = transform.GetChild(0).gameObject;
    }


	// Update is called once per frame
	void Update () 
    {
        if (!once && EnemyManager.Instance.IsAllEnemyDie)
        {
            once = true;
            resultBox.SetActive(true);
        }
	}
}
