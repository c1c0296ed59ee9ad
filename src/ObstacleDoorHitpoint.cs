/*
 * Health, damage and death for a door. Each player hit works out damage against Defence, shows a
 * floating number, blinks the materials, plays a hit effect, lowers HP and tweens the HP bar. At
 * zero HP, Die waits for the death clip, then removes the door from EnemyManager and deactivates
 * it. MaxHP is set from outside and resets current HP, and enemy attacks do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleDoorHitpoint : ObstacleHitpointBase
{

  public GameObject Effect;
  // 데미지 font용
  private Transform fontTF;
  // Hp문구
  private Transform nameTF;
  /// <summary>
  /// A value of -1 makes Damage ignore the door.
  /// </summary>
  [SerializeField] private int curHealth;
  [SerializeField] private int maxHealth;
  private GameObject tk2dHpBarSpriteGO;
  private tk2dSlicedSprite tk2dHpBarSprite;
  private float healthBarLength;
  [SerializeField] private string myName = "문";
  private List<Material> matList = new List<Material>();
  public int Defence = 1;

  public int CurHP
  {
    get
    {
      return curHealth;
    }
  }

  public int MaxHP
  {
    get
    {
      return maxHealth;
    }
    set
    {
      // Assigning MaxHP refills current HP, so MaxHP = 480 gives 480 of 480.
      curHealth = maxHealth = value;
    }
  }

  void Awake()
  {
    myGameObject = gameObject;
    matList.Clear();
    foreach (Renderer render in GetComponentsInChildren<Renderer>())
    {
      // Renderer.material gives each renderer its own material instance, so tinting here leaves
      // shared materials unchanged.
      matList.Add(render.material);
    }
    foreach (Material mat in matList)
    {
      // Black is the resting tint, and DmgBlink fades from black to white and back.
      mat.SetColor("_Color", Color.black);
    }

    fontTF = CachedTransform.FindChild("Font");
    nameTF = CachedTransform.FindChild("Hp");
    if (nameTF != null)
    {
      tk2dHpBarSprite = nameTF.FindChild("Sliced Front").GetComponent<tk2dSlicedSprite>();
      tk2dHpBarSpriteGO = tk2dHpBarSprite.gameObject;
      // nameTF is moved from the "Hp" node to its "Name" child only after the bar sprite is read
      // from "Hp". The bar's full width is kept as the 100% length.
      nameTF = nameTF.FindChild("Name");
      healthBarLength = tk2dHpBarSprite.dimensions.x;
    }
  }

  public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
  {
    // Hits are ignored while CurHP is -1 or after death.
    if (CurHP != -1 && !isDie)
    {
      int atk_stat;
      int atk_rate;
      int crit_chance;
      int amin;
      int amax;
      playerAttack.AttackDamageCalc(out atk_stat, out atk_rate, out crit_chance, out amin, out amax);
      int damfinal = NGUITools.RandomRange(amin, amax);
      // 몬스터 방어력 계산
      damfinal -= Defence;
      // 크리티컬여부
      bool isCritical = CustomUtils.IsPermilliRangeCheck(crit_chance);
      if (isCritical)
      {
        // A critical replaces the damage: with 100 left after defence, atk_stat 50 and atk_rate
        // 1500, the result is 50 + round(150) = 200.
        damfinal = atk_stat + CustomUtils.RoundToInt(damfinal * atk_rate * 0.001f);
      }
      // Each hit deals at least 1, even when Defence is higher than the roll.
      if (damfinal <= 0)
      {
        damfinal = 1;
      }

      // Damage font 표시
      GameObject go = CharacterManager.Instance.GetEffects(isCritical ? "Critical Font" : "Damage Font");
      if (go)
      {
        tk2dTextMesh textMesh = (GameObject.Instantiate(go) as GameObject).GetComponent<tk2dTextMesh>();
        textMesh.text = damfinal.ToString();
        textMesh.ForceBuild();
        textMesh.transform.parent = fontTF;
        textMesh.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
      }

      // Monster Animation
      animation.Stop();
      if (animation["Dmg"] != null)
      {
        animation.Play("Dmg");
      }

      // 피격 효과 추가
      damageEffect(fd);

      // Start Hit
      StartCoroutine("DmgBlink");

      // Hp update
      if (curHealth > 0)
      {
        // HP is lowered only while it is positive, then clamped at 0. Die starts once, because
        // isDie blocks later hits.
        curHealth -= damfinal;
      }
      if (curHealth <= 0)
      {
        curHealth = 0;
        isDie = true;
        StartCoroutine("Die");
      }

      Vector2 hpDimensions = Vector2.one;
      // The bar width scales with remaining HP as a float: a 200-wide bar at 240 of 480 HP becomes
      // 100, tweened over 0.2 s.
      hpDimensions.x = healthBarLength * curHealth / maxHealth;
      hpDimensions.y = tk2dHpBarSprite.dimensions.y;
      tk2dSlicedTweenScale.Begin(tk2dHpBarSpriteGO, 0.2f, hpDimensions);
    }
  }

  public override void Damage(EnemyAttack enemyAttack)
  {

  }

  IEnumerator DmgBlink()
  {
    StopCoroutine("DmgBlink");
    foreach (Material mat in matList)
    {
      mat.SetColor("_Color", Color.black);
    }
    float color = 0;
    int phase = 0;

    while (true)
    {
      switch (phase)
      {
        case 0:
          // At 15 per second the tint reaches white in about 0.07 s and returns to black in about
          // the same time, one frame step at a time.
          color += 15.0f * Time.deltaTime;
          if (color > 1.0f)
          {
            phase = 1;
          }
          break;
        case 1:
          color -= 15.0f * Time.deltaTime;
          if (color < 0.0f)
          {
            foreach (Material mat in matList)
            {
              mat.SetColor("_Color", Color.black);
            }
            yield break;
          }
          break;
      }

      foreach (Material mat in matList)
      {
        mat.SetColor("_Color", new Color(color, color, color));
      }
      yield return null;
    }
  }

  private IEnumerator Die()
  {
    if (Effect != null)
    {
      Instantiate(Effect, transform.position, Quaternion.identity);
    }
    if (animation != null)
    {
      animation.Stop();
      if (animation["Die"] != null)
      {
        animation.Play("Die");
        while (true)
        {
          // Checks every frame until the Die clip stops, then removes the door.
          if (!animation.isPlaying)
          {
            DestroyME();
            break;
          }

          yield return null;
        }
      }
      else
      {
        DestroyME();
      }
    }
    else
    {
      DestroyME();
    }
  }

  private void DestroyME()
  {
    EnemyManager.Instance.RemoveEnemy(gameObject);
    // The door is taken off EnemyManager's list and deactivated rather than destroyed.
    gameObject.SetActive(false);
  }

  private void damageEffect(FriendData fd)
  {
    // The hit effect name comes from the attacker's job via GetClassRule for "EF_Mon_Hit_", and
    // the effect is shown at the HP bar's position.
    string name = fd.CharacterBaseJob.GetClassRule("EF_Mon_Hit_", string.Empty);
    EffectPoolManager.Instance.ShowEffect(name, tk2dHpBarSprite.transform.position);
  }
}
