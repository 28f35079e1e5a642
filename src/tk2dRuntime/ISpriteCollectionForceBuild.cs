/*
 * Lets a component report whether it uses a given sprite collection and rebuild itself.
 */
namespace tk2dRuntime
{
		public interface ISpriteCollectionForceBuild
		{
				bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
				void ForceBuild();
		}
}
