// Stand-in for the ABB virtual controller's service (AbbVrcTecnomatixService): SKELETON
namespace AbbVrcTecnomatixService.Sps
{
	internal class CSpsNamespace { }
}
