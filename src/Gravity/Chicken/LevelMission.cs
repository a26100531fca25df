/*
 * Tracks one KPI-driven objective with two thresholds: a per-stage target in CurrentTargetValue
 * and a final target in maxTargetValue. Its ID, state and progress live in the supplied mission
 * message, which the properties read and write through and which Tag returns for lookup.
 * ReceiveEvent folds matching KPI values into CurrentValue. ObjectiveManager then checks
 * CurrentLevelCompleted and Completed and calls OnCurrentComplete or OnComplete; each of these
 * sets State to Completed and raises its own event.
 */
using UnityEngine;

namespace Gravity.Chicken {
    public class LevelMission : ILevelObjective, IObjective {
        protected static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Public and writable, so the stage threshold can be moved after construction; only
        /// CurrentLevelCompleted reads it.
        /// </summary>
        public long CurrentTargetValue = 0;
        private KPICompleteFunction completeFunction = KPICompleteFunction.Always;
        private IMissionMessage message = null;
        private KPIType type = KPIType.None;
        private KPIValueOperation valueOperation = KPIValueOperation.Add;
        /// <summary>
        /// Final threshold used by Completed; both thresholds are long while CurrentValue is int,
        /// so each comparison widens CurrentValue first.
        /// </summary>
        private long maxTargetValue = 0;

        public int MissionID { get { return message.MissionID; } set { message.MissionID = value; } }
        public MissionState State { get { return message.State; } set { message.State = value; } }
        public int CurrentValue { get { return message.CurrentValue; } set { message.CurrentValue = value; } }
        public object Tag { get { return message; } }
        /// <summary>
        /// Compares CurrentValue with maxTargetValue and ignores State, so it stays true after
        /// OnComplete as long as the value still passes the test. Example: GreaterEqual with a max
        /// of 30 and CurrentValue 30 gives true, and Always gives true even before any event has
        /// arrived.
        /// </summary>
        public bool Completed {
            get {
                switch(completeFunction) {
                    case KPICompleteFunction.Never:
                        return false;
                    case KPICompleteFunction.Less:
                        return CurrentValue < maxTargetValue;
                    case KPICompleteFunction.LessEqual:
                        return CurrentValue <= maxTargetValue;
                    case KPICompleteFunction.Greater:
                        return CurrentValue > maxTargetValue;
                    case KPICompleteFunction.GreaterEqual:
                        return CurrentValue >= maxTargetValue;
                    case KPICompleteFunction.Equal:
                        return CurrentValue == maxTargetValue;
                    case KPICompleteFunction.NotEqual:
                        return CurrentValue != maxTargetValue;
                    case KPICompleteFunction.Always:
                        return true;
                    default:
                        logger.Error("Unsupported function {0}", completeFunction);
                        return false;
                }
            }
        }

        public bool CurrentLevelCompleted {
            get {
                // Once a stage completion has set State to Completed, this reports false, so
                // OnCurrentComplete is not triggered again until State is set to another value.
                if(State == MissionState.Completed) {
                    return false;
                }

                // Same comparison table as Completed, but against CurrentTargetValue. Example:
                // GreaterEqual with CurrentTargetValue 10, maxTargetValue 30 and CurrentValue 12
                // makes this true while Completed stays false.
                switch(completeFunction) {
                    case KPICompleteFunction.Never:
                        return false;
                    case KPICompleteFunction.Less:
                        return CurrentValue < CurrentTargetValue;
                    case KPICompleteFunction.LessEqual:
                        return CurrentValue <= CurrentTargetValue;
                    case KPICompleteFunction.Greater:
                        return CurrentValue > CurrentTargetValue;
                    case KPICompleteFunction.GreaterEqual:
                        return CurrentValue >= CurrentTargetValue;
                    case KPICompleteFunction.Equal:
                        return CurrentValue == CurrentTargetValue;
                    case KPICompleteFunction.NotEqual:
                        return CurrentValue != CurrentTargetValue;
                    case KPICompleteFunction.Always:
                        return true;
                    default:
                        logger.Error("Unsupported function {0}", completeFunction);
                        return false;
                }
            }
        }

        public event System.Action CurrentLevelMissionCompleted;
        public event System.Action MissionCompleted;

        public LevelMission(IMissionMessage message, KPIType type, KPIValueOperation valueOperation, KPICompleteFunction completeFunction, long maxTargetValue, long currentTargetValue) {
            this.message = message;
            this.type = type;
            this.valueOperation = valueOperation;
            this.completeFunction = completeFunction;
            this.maxTargetValue = maxTargetValue;
            this.CurrentTargetValue = currentTargetValue;
        }

        public void ReceiveEvent(KPIType type, int value) {
            // Events of another KPI type are ignored. Add accumulates and Overwrite replaces.
            // OverTop keeps the larger value: CurrentValue 5 stays 5 on 3 and becomes 8 on 8. Any
            // other operation leaves the value unchanged.
            if(this.type != type)
                return;

            if(valueOperation == KPIValueOperation.Add) {
                this.CurrentValue += value;
            } else if(valueOperation == KPIValueOperation.Overwrite) {
                this.CurrentValue = value;
            } else if(valueOperation == KPIValueOperation.OverTop) {
                if(value > CurrentValue)
                    this.CurrentValue = value;
            }
        }

        public void OnCurrentComplete() {
            // A state other than Uncompleted is only logged; the mission is still marked Completed
            // and the event is still raised.
            if(State != MissionState.Uncompleted) {
                logger.Warn("Invalid mission state {0}", State);
            }

            this.State = MissionState.Completed;

            if(CurrentLevelMissionCompleted != null)
                CurrentLevelMissionCompleted();
        }

        public void OnComplete() {
            if(State != MissionState.Uncompleted) {
                logger.Warn("Invalid mission state {0}", State);
            }

            this.State = MissionState.Completed;

            if(MissionCompleted != null)
                MissionCompleted();

            logger.Info("Mission {0} completed", MissionID);
        }
    }
}
