/*
 * Fills a UISlider from 0 to 1 as a countdown runs from coolTimeMax. IsUseSpell restarts the
 * countdown once it has passed zero.
 */
using UnityEngine;

public class SpellCooldown : MonoBehaviour
{
public float coolTimeMax = 0.5f;
float coolTime;
UISlider silder;

void Start()
{
  silder = GetComponent<UISlider>();
  coolTime = coolTimeMax;
}

void Update()
{
  if (coolTime > 0)
  {
    coolTime -= Time.deltaTime;

    // With coolTimeMax 0.5 and 0.25 left, the slider reads 0.5.
    float res = 1 - coolTime / coolTimeMax;
    silder.value = res;
  }
}


void OnPress()
{
  Fire();
}

public void Fire()
{
  if (IsUseSpell())
  {
  }
}

public bool IsUseSpell()
{
  if (coolTime < 0)
  {
    coolTime = coolTimeMax;
    return true;
  }
  return false;
}
}//END CLS SPELL COOLDOWN.
