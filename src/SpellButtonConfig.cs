using System;

public class SpellButtonConfig
{
  public Action OnClick;

  public SpellButtonConfig ()
  {
}

  public string GetDisplayName ()
  {
  // The name is fixed and is not looked up from localisation.
  return "Decimate";
}
}//END CLS SPELL BUTTON CONFIG
