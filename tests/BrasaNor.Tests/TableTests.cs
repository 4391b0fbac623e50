/*
 * These tests check how the row types fill their fields, first from positional table cells and
 * then from JSON objects. They also cover what empty cells and missing keys become, and how
 * ConvertToContentList adds rows to an info asset. Numeric cells and numeric JSON strings both
 * come out as ints. Order strings are split on '|' into int lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace BrasaNor.Tests
{
    public class TableTests
    {
        [Fact]
        public void RowsFillFromTableCells()
        {
            var unit = new AdsUnitsData();
            // Cells map in order to id, note, name, price, platform, type, limitMinutes, prior,
            // destroyOnClose, appID, placementID, isAutoLoad and noFillWait, with numeric text
            // parsed to int.
            unit.DeSerialize(new object[] { "7", "note", "Name", "5", "2", "3", "60", "1", "1", "app", "placement", "1", "30" });
            Assert.False(unit.IsEmpty);
            Assert.Equal(new object[] { 7, "Name", 5, 2, 3, 60, 1, 1, "app", "placement", 1, 30 },
                new object[] { unit.id, unit.name, unit.price, unit.platform, unit.type, unit.limitMinutes, unit.prior, unit.destroyOnClose, unit.appID, unit.placementID, unit.isAutoLoad, unit.noFillWait });

            var group = new AdsGroupData();
            // The order cell "3|1|2" keeps its sequence. The fifth cell, "0", is not among the
            // checked fields, and the following cells give subTimeout through highestIndex.
            group.DeSerialize(new object[] { "4", "note", "1", "3|1|2", "0", "3", "1", "1", "2", "1", "2" });
            Assert.False(group.IsEmpty);
            Assert.Equal(new List<int> { 3, 1, 2 }, group.order);
            Assert.Equal(new[] { 4, 1, 3, 1, 1, 2, 1, 2 },
                new[] { group.id, group.type, group.subTimeout, group.initLoad, group.closeLoad, group.loadMethod, group.loadMethodPrice, group.highestIndex });

            var setting = new AdsSettingData();
            // Setting cells map one to one, in order, with appID and the server texts kept as
            // strings.
            setting.DeSerialize(new object[] { "1", "2001", "1", "3", "2", "extra", "http://main", "http://second" });
            Assert.Equal(new object[] { 1, "2001", 1, 3, 2, "extra", "http://main", "http://second" },
                new object[] { setting.id, setting.appID, setting.versionNeed, setting.version, setting.controlVersion, setting.extraArgs, setting.mainServer, setting.secondServer });

            var scene = new AdsSceneData();
            // A scene row is id, note and queueID.
            scene.DeSerialize(new object[] { "level_end", "note", "2" });
            Assert.Equal(("level_end", 2, false), (scene.id, scene.queueID, scene.IsEmpty));
        }

        [Fact]
        public void EmptyCellsGiveZeroAndEmptyText()
        {
            var unit = new AdsUnitsData();
            // Empty cells give 0 for numbers and an empty string for text, and the row still does
            // not count as empty.
            unit.DeSerialize(new object[] { "", "", "", "", "", "", "", "", "", "", "", "", "" });
            Assert.Equal((0, 0, 0, "", false), (unit.id, unit.price, unit.noFillWait, unit.placementID, unit.IsEmpty));

            var group = new AdsGroupData();
            // An empty order cell gives an empty list, not a list holding 0.
            group.DeSerialize(new object[] { "1", "", "", "", "", "", "", "", "", "", "" });
            Assert.Empty(group.order);
            Assert.Equal(0, group.highestIndex);

            // A trailing separator leaves no entry.
            Assert.Equal(new List<int> { 3, 4 }, ConvertUtils.GetIntListByString("3|4|", '|'));
        }

        [Fact]
        public void ConvertToContentListAppendsRows()
        {
            var info = ScriptableObject.CreateInstance<AdsSceneInfo>();
            var first = new AdsSceneData { id = "a" };
            var second = new AdsSceneData { id = "b" };
            // Each call appends to the existing Data, in the order given, keeping duplicates, so
            // three rows result.
            info.ConvertToContentList(new List<IDataTemplete> { first });
            info.ConvertToContentList(new List<IDataTemplete> { second, first });
            Assert.Equal(new[] { first, second, first }, info.Data);
            Assert.Equal(typeof(AdsSceneData), info.GetContenType());
        }

        [Fact]
        public void RowsFillFromJsonAndMissingKeysGiveZeroOrNull()
        {
            // The numeric string "5" parses like a number. Missing int keys give 0 and a missing
            // text key gives null, unlike the empty string from an empty cell.
            var unit = new AdsUnitsData((JSONObject)JSON.Parse("{\"id\":7,\"name\":\"Ad\",\"price\":\"5\",\"type\":3,\"placementID\":\"p\"}"));
            Assert.Equal((7, "Ad", 5, 3, "p", 0, null), (unit.id, unit.name, unit.price, unit.type, unit.placementID, unit.noFillWait, unit.note));

            // The id given as text parses to 11, and the trailing '|' in order leaves no entry.
            var group = new AdsGroupData((JSONObject)JSON.Parse("{\"id\":\"11\",\"type\":1,\"order\":\"21|22|\",\"subTimeout\":3}"));
            Assert.Equal((11, 1, 3, 0), (group.id, group.type, group.subTimeout, group.highestIndex));
            Assert.Equal(new List<int> { 21, 22 }, group.order);

            // A numeric appID is read as the string "2001", and the absent secondServer stays
            // null.
            var setting = new AdsSettingData((JSONObject)JSON.Parse("{\"appID\":2001,\"version\":3,\"mainServer\":\"http://main\"}"));
            Assert.Equal(("2001", 3, "http://main", null), (setting.appID, setting.version, setting.mainServer, setting.secondServer));

            var scene = new AdsSceneData((JSONObject)JSON.Parse("{\"id\":\"level_end\",\"queueID\":\"2\"}"));
            Assert.Equal(("level_end", 2), (scene.id, scene.queueID));
        }
    }
}
