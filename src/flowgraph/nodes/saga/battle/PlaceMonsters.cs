/*
 * Moves monsters forward when the left, back-centre and front-centre monster slots hold no live
 * monster. Live, unrooted monsters in the side slots are moved into those slots. start reparents
 * each moved monster and starts a move animation. It keeps the longest animation time, and update
 * ends the node after that time by firing OnMonstersPlaced.
 */
using UnityEngine;
using Saga.Common;

namespace flowgraph.nodes.saga.battle {
    [FlowgraphInput("Sync", AnchorType.Input)]

    [FlowgraphOutput("OnMonstersPlaced", AnchorType.Output)]
    
    public class PlaceMonsters : flowgraph.Node {

        public PlaceMonsters() {

        }

        /// <summary>
        /// Returns the side monsters to move, or an empty set when any live monster already stands
        /// in one of the three inner slots or when no side monster can move.
        /// </summary>
        public BattleSlots checkMonstersPositions()
        {
            BattleController battle = BattleController.Instance;
            BattleSlots monsters = battle.AllSlots.Alive().WithFraction(Fractions.Monsters);
            BattleSlots monstersBack = monsters.WithSlot(Slots.FrontLeftMonster | Slots.BackCenterMonster | Slots.FrontCenterMonster);
            BattleSlots monstersSide = monsters.WithSlot(Slots.BackSideMonster | Slots.FrontSideMonster).NotRooted();

            if (monstersBack.Count == 0 && monstersSide.Count > 0) 
            {
                return monstersSide;
            }
            return new BattleSlots();
            
        }

        [HideInInspector]
        public float elapsedTime;
        /// <summary>
        /// The node's run time in seconds: at least 0.1, raised to the longest move started in
        /// start.
        /// </summary>
        public float maxTime = 0.1f;

        public override void start() {
            base.start();
            // Reset on each start, so any value set in the inspector is replaced, and times from
            // an earlier run do not carry over.
            this.maxTime = 0.1f;
            this.elapsedTime = 0;

            // Becomes true once the first moved monster has taken the front-left slot; later
            // monsters then go to the centre slot for their row.
            bool leftIsFree = false;

            BattleSlots monstersToLeft = this.checkMonstersPositions();

            if (monstersToLeft.Count > 0)
            {
                foreach (BattleSlotMonster monster in monstersToLeft)
                {
                    GameConsole.LogFormat("Monster {0} is shifting...", monster.Title);

                    GameObject updateSideSlot = null;
                    // Example: with two side monsters, the first (back or front) goes to
                    // hostileMonstersSlots[0] as FrontLeftMonster; a second back-side one then
                    // goes to [1] as BackCenterMonster, and a second front-side one goes to [2] as
                    // FrontCenterMonster.
                    if (monster.Slot == Slots.BackSideMonster)
                    {
                        if (leftIsFree)
                        {
                            updateSideSlot = BattleController.Instance.hostileMonstersSlots[1];
                            monster.Slot = Slots.BackCenterMonster;
                        }
                        else 
                        {
                            updateSideSlot = BattleController.Instance.hostileMonstersSlots[0];
                            monster.Slot = Slots.FrontLeftMonster; //update, front of the back...
                            leftIsFree = true;
                        }

                    } else if (monster.Slot == Slots.FrontSideMonster)
                    {
                        if (leftIsFree) 
                        {
                            updateSideSlot = BattleController.Instance.hostileMonstersSlots[2];
                            monster.Slot = Slots.FrontCenterMonster;
                        }
                        else 
                        {
                            updateSideSlot = BattleController.Instance.hostileMonstersSlots[0];
                            monster.Slot = Slots.FrontLeftMonster;
                            leftIsFree = true;
                        }
                    }

                    // Any object already placed under the target slot is moved under the monster's
                    // current parent at zero local position, swapping places with the monster;
                    // this must happen before the monster is reparented below.
                    if (updateSideSlot.transform.childCount > 0)
                    {
                        Transform child = updateSideSlot.transform.GetChild(0);
                        child.parent = monster.transform.parent;
                        child.localPosition = Vector3.zero;
                    }

                    monster.transform.parent = updateSideSlot.transform;
                    Vector3 fromPosition = monster.transform.position;
                    Vector3 endPosition = BattleController.getPositionForUnitAndSlot(monster, monster.Slot);

                    // Example: a move of 3 units with timeForAnimationMoveBack of 0.2 lasts 0.6
                    // seconds, and maxTime becomes 0.6.
                    float duration = Vector3.Distance(fromPosition, endPosition) * BattleController.Instance.timeForAnimationMoveBack;
                    this.maxTime = Mathf.Max(this.maxTime, duration);
                    monster.updateSortingOrders(); //we don't need here to update others...

                    monster.updateInputPriority();
					MoveAnimation.CreateOrAdd(monster.gameObject, fromPosition, endPosition, duration);
                }
            }
        }

        public override void update(float dt) {
            base.update(dt);
            if (this.isRunning) {
                this.elapsedTime += dt;
                // The node fires only when elapsed time is strictly past maxTime, so even with no
                // moves it waits just over 0.1 seconds.
                if (this.elapsedTime > this.maxTime) {
                    this.end();
                    this.SyncVia("OnMonstersPlaced");
                }
            }
        }

        public override float GetProgress() {
            if (this.isRunning) {
                // Progress is the fraction of maxTime elapsed, clamped so it stays within 0 to 1.
                return Mathf.Clamp01(elapsedTime/maxTime);
            } else {
                return base.GetProgress();
            }
        }

        public void Sync()
        {
             start();
        }
    }
}
