/*
 * Tracks one KPI objective against a single target, keeping its ID, state and progress in the
 * supplied mission message rather than in the object itself. ReceiveEvent folds matching KPI
 * values into CurrentValue, and ObjectiveManager reads Completed after each event. OnComplete then
 * marks the message Completed and raises MissionCompleted.
 */
using UnityEngine;

namespace Gravity.Chicken {
    public class Mission : IObjective {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IMissionMessage message = null;
        private KPIType type = KPIType.None;
        private KPIValueOperation valueOperation = KPIValueOperation.Add;
        private KPICompleteFunction completeFunction = KPICompleteFunction.Always;
        /// <summary>
        /// Compared with CurrentValue in the way chosen by completeFunction.
        /// </summary>
        private int targetValue = 0;

        public int MissionID { get { return message.MissionID; } set { message.MissionID = value; } }
        public MissionState State { get { return message.State; } set { message.State = value; } }
        public int CurrentValue { get { return message.CurrentValue; } set { message.CurrentValue = value; } }
        /// <summary>
        /// Returns the message itself, which ObjectiveManager.FindWithTag matches by reference.
        /// </summary>
        public object Tag { get { return message; } }
        /// <summary>
        /// Evaluates only the value test and not State. Example: Less with a target of 3 is true
        /// while CurrentValue is 0, 1 or 2, and Always is true before any event has arrived.
        /// </summary>
        public bool Completed {
            get {
                switch(completeFunction) {
                    case KPICompleteFunction.Never:
                        return false;
                    case KPICompleteFunction.Less:
                        return CurrentValue < targetValue;
                    case KPICompleteFunction.LessEqual:
                        return CurrentValue <= targetValue;
                    case KPICompleteFunction.Greater:
                        return CurrentValue > targetValue;
                    case KPICompleteFunction.GreaterEqual:
                        return CurrentValue >= targetValue;
                    case KPICompleteFunction.Equal:
                        return CurrentValue == targetValue;
                    case KPICompleteFunction.NotEqual:
                        return CurrentValue != targetValue;
                    case KPICompleteFunction.Always:
                        return true;
                    default:
                        logger.Error("Unsupported function {0}", completeFunction);
                        return false;
                }
            }
        }

        public event System.Action MissionCompleted;

        public Mission(IMissionMessage message, KPIType type, KPIValueOperation valueOperation, KPICompleteFunction completeFunction, int targetValue) {
            this.message = message;
            this.type = type;
            this.valueOperation = valueOperation;
            this.completeFunction = completeFunction;
            this.targetValue = targetValue;
        }

        public void ReceiveEvent(KPIType type, int value) {
            // Only events of this mission's KPI type change the value. Add sums (4 then 6 gives
            // 10), Overwrite keeps the latest value and OverTop keeps the maximum; any other
            // operation leaves the value as it is.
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

        /// <summary>
        /// This is still called when the state is not Uncompleted; it only logs a warning, then
        /// forces Completed.
        /// </summary>
        public void OnComplete() {
            if(State != MissionState.Uncompleted) {
                logger.Warn("Invalid mission state {0}", State);
            }

            this.State = MissionState.Completed;

            // Subscribers run after State is already Completed, so they see the final state.
            if(MissionCompleted != null)
                MissionCompleted();

            logger.Info("Mission {0} completed", MissionID);
        }
    }
}
