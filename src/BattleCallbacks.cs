/*
 * Each delegate names the units, skill, action, item or side that an event concerns.
 */
using Saga;
using Saga.Common;
using Saga.Database.Entities;

// The battle's event handlers (BattleHandler raises them).
public delegate void BattleTurnCallback (Relation turn);

public delegate void BattleSlotCallback (BattleSlotBase unit);

public delegate void BattleSlotsCallback (BattleSlotBase caster, BattleSlotBase target);

public delegate void BattleSkillCallback (BattleSlotBase caster, BattleSlotBase target, SkillInfo skill);

public delegate void BattleUnitSkillCallback (BattleSlotBase unit, SkillInfo skill);

/// <summary>
/// The action's flag and power are handed on as the battle computed them.
/// </summary>
public delegate void BattleActionFlagCallback (BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power);

/// <summary>
/// An item has no caster, so only the item and its target are passed.
/// </summary>
public delegate void BattleItemSlotCallback (InventoryItemInfo item, BattleSlotBase target);
