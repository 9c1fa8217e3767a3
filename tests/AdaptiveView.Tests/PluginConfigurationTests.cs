/*
 * Checks how the plug-in configuration stores view item data keyed by an FQID's object id alone,
 * and when it marks itself dirty. Adding with a known object id replaces both the stored FQID and
 * its data. Removing an entry returns it and marks the configuration dirty; a removal that matches
 * nothing returns null.
 */
using System;
using VideoOS.Platform;
using VideoOS.Plugins.AdaptiveView.Configuration;
using Xunit;

namespace VideoOS.Plugins.AdaptiveView.Tests
{
    public class PluginConfigurationTests
    {
        [Fact]
        public void AddOrUpdateViewItem_WithAKnownObjectId_UpdatesThatEntry_WhichCanThenBeRemoved()
        {
            var objectId = Guid.NewGuid();
            var configuration = new PluginConfiguration();
            configuration.AddOrUpdateViewItem(new FQID(objectId, Kind.Camera), "old");
            // Same object id but another kind, so this FQID should match the first entry.
            var moved = new FQID(objectId, Guid.NewGuid());

            // This updates the existing entry, replacing its FQID and data, instead of adding a
            // second one.
            configuration.AddOrUpdateViewItem(moved, "new");

            var entry = Assert.Single(configuration.ViewItems);
            Assert.Equal(moved, entry.FQID);
            Assert.Equal("new", entry.Data);

            configuration.RemoveViewItem(moved);
            Assert.Empty(configuration.ViewItems);
        }

        [Fact]
        public void RemoveViewItem_RemovesByObjectId_AndLeavesTheConfigurationCleanWhenNothingMatches()
        {
            var fqid = new FQID(Guid.NewGuid(), Kind.Camera);
            var configuration = new PluginConfiguration();
            configuration.AddOrUpdateViewItem(fqid, "data");
            // Clears the dirty flag left by the add, so the failed removal below can show that it
            // does not set the flag.
            configuration.ClearDirty();

            Assert.Null(configuration.RemoveViewItem(new FQID(Guid.NewGuid(), Kind.Camera)));
            Assert.False(configuration.IsDirty);

            // A removal that matches returns the removed entry and marks the configuration dirty.
            Assert.Equal("data", configuration.RemoveViewItem(fqid).Data);
            Assert.Empty(configuration.ViewItems);
            Assert.True(configuration.IsDirty);
        }
    }
}
