/*
 * Holds a permission's name, set at construction and changeable afterwards.
 */
namespace Access
{
    public class Permission
    {
        public Permission(string name)
        {
            this.Name = name;
        }

        public string Name { get; set; }
    }
}
