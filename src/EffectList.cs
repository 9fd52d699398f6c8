using System.Collections.Generic;

public class EffectList : List<Effect>
{
}
