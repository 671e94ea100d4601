/*
 * GetOwner casts the owner to InGameObject for derived actions.
 */
namespace Tangent.Game
{
    public class IGOAction : Action
    {
        public new InGameObject GetOwner()
        {
            return (InGameObject)base.GetOwner();
        }
    }
}
