/*
 * Per-document counts of completed disk writes, used as cloud versions.
 */
namespace Gravity.Chicken {
    public class Metadata {
        public int playerDocVersion;
        public int inventoryDocVersion;
        public int stateDocVersion;
        public int versionDocVersion;
    }
}
