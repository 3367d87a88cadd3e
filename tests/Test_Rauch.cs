using Xunit;
namespace aldenor.DGM.Tests
{
    public class Test_Rauch
    {
        [Fact]
        public void Laeuft() { Assert.True(true); }
    }
}
