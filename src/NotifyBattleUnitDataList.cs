/*
 * The after-battle states of units that NotifyBattleData sends as its Units.
 */
using System.Collections.Generic;

public class NotifyBattleUnitDataList : List<NotifyBattleUnitData>
{
}
