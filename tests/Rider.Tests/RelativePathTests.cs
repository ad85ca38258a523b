/*
 * Checks FileSystem.GetRelativePath from a folder to files under it, beside it and under non-ASCII
 * names, with forward slashes in the result. When the base names an existing file, the path is
 * taken from that file's folder. A relative base and an absolute target, which share no component,
 * raise ArgumentException.
 */
using System;
using System.IO;
using DradeNor.Resources;
using Xunit;

namespace Rider.Tests
{
    public class RelativePathTests
    {
        [Fact]
        public void RelativePathsBetweenFoldersAndFiles()
        {
            Assert.Equal("b/c.txt", FileSystem.GetRelativePath("/data/a", "/data/a/b/c.txt"));
            Assert.Equal("../x/y.txt", FileSystem.GetRelativePath("/data/a", "/data/x/y.txt"));
            Assert.Equal("../Пользователь/y.txt", FileSystem.GetRelativePath("/data/a", "/data/Пользователь/y.txt"));

            string dir = Directory.CreateTempSubdirectory("rider-rel").FullName;
            string file = Path.Combine(dir, "base.txt");
            File.WriteAllText(file, "");
            Assert.Equal("sub/other.txt", FileSystem.GetRelativePath(file, Path.Combine(dir, "sub", "other.txt")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void NoCommonComponentThrows()
        {
            Assert.Throws<ArgumentException>(() => FileSystem.GetRelativePath("data/a", "/data/a/b.txt"));
        }
    }
}
