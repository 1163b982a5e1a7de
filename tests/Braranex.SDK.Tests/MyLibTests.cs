/*
 * Checks that MyLib.Initialize throws in the test environment and that the failed call leaves
 * Initialized false.
 */
using System;
using Braranex.Print.AsposeLibs;
using Xunit;

namespace Braranex.SDK.Tests
{
    public class MyLibTests
    {
        [Fact]
        public void InitializeRefusesWithoutLicence()
        {
            Assert.ThrowsAny<Exception>(() => MyLib.Initialize());
            Assert.False(MyLib.Initialized);
        }
    }
}
