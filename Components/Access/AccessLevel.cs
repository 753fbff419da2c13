/*
 * Pairs a numeric level with its display name; AccessControl matches levels by the number.
 */
namespace Access {
    public class AccessLevel {
        public int Level { get; set; }
        public string Name { get; set; }
    }
}
