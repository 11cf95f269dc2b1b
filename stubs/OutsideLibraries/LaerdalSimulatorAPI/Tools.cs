// Stand-in for the simulator maker's SDK (not served by any registry): its factory.
namespace LaerdalSimulatorAPI
{
    public static class Tools
    {
        public static IManikin CreateManikin()
        {
            return new InMemoryManikin();
        }
    }
}
