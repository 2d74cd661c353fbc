/*
 * Checks how the in-memory SQLCache looks up, renames, adds and deletes DebtorGroup records
 * without a server. The test builds a cache from two groups and then checks lookup by key and by
 * RowId, a rename through Update, adding and deleting records, and the key list after each change.
 */
using Torlatec.Common;
using Torlatec.DataModel;
using Xunit;

namespace Stregkodescanner.Tests
{
    public class CacheTests
    {
        /// <summary>
        /// Builds a minimal DebtorGroup whose _Group is the key the cache reads back as KeyStr, so
        /// each record can be found by that string or by its RowId.
        /// </summary>
        static DebtorGroup Group(int rowId, string key, string name) => new DebtorGroup { RowId = rowId, _Group = key, _Name = name };

        [Fact]
        public void CacheFindsUpdatesAndDeletesRecords()
        {
            var cache = new SQLCache(new IdKey[] { Group(2, "Detail", "Detailhandel"), Group(1, "Engros", "Engros") });

            // The lookup uses "detail" in lower case yet finds the record stored as "Detail", so
            // key lookup ignores case.
            Assert.Equal("Detailhandel", ((DebtorGroup)cache.Get("detail"))._Name);
            Assert.Equal("Engros", cache.Get(1).KeyStr);
            Assert.Equal(new[] { "Detail", "Engros" }, cache.GetKeyStrRecords.Select(r => r.KeyStr));

            // an update that renames the key is found by its original key
            Assert.True(cache.Update(Group(0, "Butik", "Butikker"), "Detail"));
            Assert.Null(cache.Get("Detail"));
            Assert.Equal("Butikker", ((DebtorGroup)cache.Get("Butik"))._Name);

            Assert.NotNull(cache.Add(Group(3, "Eksport", "Eksport")));
            // A record with RowId 0 is refused and Add returns null, which is why Count below is 3
            // and not 4.
            Assert.Null(cache.Add(Group(0, "Ny", "uden RowId")));
            Assert.Equal(3, cache.Count);

            Assert.NotNull(cache.Delete(Group(1, "Engros", null)));
            Assert.Null(cache.Get("Engros"));
            Assert.Equal(new[] { "Butik", "Eksport" }, cache.GetKeyStrRecords.Select(r => r.KeyStr));
        }
    }
}
