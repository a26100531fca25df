/*
 * Starting documents for a new save, loaded from data by DatabaseService.
 */
using System;


namespace Gravity.Chicken {
    public class NewUserData {

        private const bool UnlockAllLevel = false;

        public Player player;
        public Inventory inventory;
        public State state;
        public Version version;
    }
}
