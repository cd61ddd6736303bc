/*
 * Feeds hand-built ESI objects straight into the static ECInfoConverter methods, with no database
 * involved, and checks the fields they produce. The cases pin down how sub-indexes are parsed, how
 * the SII device type is picked from the sync manager list, how the English name is chosen and
 * where a device's profile number is read from.
 */
using Xunit;

namespace Ec_Link.Tests
{
    /// <summary>
    /// The rules of ECInfoConverter that the import rests on
    /// </summary>
    public class ECInfoConverterTests
    {
        [Theory]
        [InlineData("#x0A", "10")]
        [InlineData("5", "5")]
        [InlineData(null, "0")]
        public void PdoEntrySubIndex_IsWrittenInDecimal(string subIndex, string expected)
        {
            // Only SubIndex varies. "#x0A" is ESI hex and converts to the decimal string "10", a
            // plain number passes through unchanged, and a missing one becomes "0"; the Rx and Tx
            // converters follow the same rule.
            PdoTypeEntry entry = new PdoTypeEntry { Index = new PdoTypeIndex { Value = "#x7000" }, SubIndex = subIndex };

            Assert.Equal(expected, ECInfoConverter.EC_ToRxPdoEntry(entry, 1, 1).SubIndex);
            Assert.Equal(expected, ECInfoConverter.EC_ToTxPdoEntry(entry, 1, 1).SubIndex);
        }

        [Theory]
        [InlineData(true, "#x64", "#x20", 7)]
        [InlineData(false, "#x64", "#x20", 6)]
        [InlineData(true, "#x64", "#x24", 5)]
        [InlineData(true, "#x60", "#x20", 4)]
        [InlineData(false, "#x64", "#x24", 3)]
        [InlineData(false, "#x60", "#x20", 2)]
        [InlineData(false, "#x60", "#x24", 1)]
        [InlineData(true, "#x60", "#x24", 0)]
        public void SiiConfigDtype_FollowsMailboxAndSyncManagers(bool mailbox, string sm2Control, string sm3Control, int dtype)
        {
            // Sync managers are read by position. Entries 0 and 1 mark a mailbox device when they
            // are named MBoxOut and MBoxIn, and entries 2 and 3 give the start addresses and
            // control bytes. Each of the eight combinations above yields a different Dtype from 0
            // to 7.
            EtherCATInfo info = new EtherCATInfo
            {
                Vendor = new EtherCATInfoVendor { Id = "#x2" },
                Descriptions = new EtherCATInfoDescriptions
                {
                    Devices = new[]
                    {
                        new EtherCATInfoDescriptionsDevice
                        {
                            Type = new EtherCATInfoDescriptionsDeviceType { ProductCode = "#x10" },
                            Sm = new[]
                            {
                                new EtherCATInfoDescriptionsDeviceSm { Value = mailbox ? "MBoxOut" : "Outputs" },
                                new EtherCATInfoDescriptionsDeviceSm { Value = mailbox ? "MBoxIn" : "Inputs" },
                                new EtherCATInfoDescriptionsDeviceSm { StartAddress = "#x1100", ControlByte = sm2Control },
                                new EtherCATInfoDescriptionsDeviceSm { StartAddress = "#x1180", ControlByte = sm3Control }
                            }
                        }
                    }
                }
            };

            Assert.Equal(dtype, ECInfoConverter.EC_ToSIIConfig(info, 0, 1).Dtype);
        }

        [Fact]
        public void SiiConfig_WithoutSyncManagers_HasNone()
        {
            EtherCATInfo info = new EtherCATInfo
            {
                Vendor = new EtherCATInfoVendor { Id = "#x2" },
                Descriptions = new EtherCATInfoDescriptions { Devices = new[] { new EtherCATInfoDescriptionsDevice { Type = new EtherCATInfoDescriptionsDeviceType { ProductCode = "#x10" } } } }
            };

            // With Sm left null the converter still builds a row: every address and flag is zero,
            // and Dtype is 2, the same as a device without a mailbox whose control bytes are #x60
            // and #x20.
            Ec_Link_DB.SIIConfig config = ECInfoConverter.EC_ToSIIConfig(info, 0, 1);

            Assert.Equal((0, 0u, 0, 0u, 0, 0), (config.SM2a, config.SM2f, config.SM3a, config.SM3f, config.FM0ac, config.FM1ac));
            Assert.Equal(2, config.Dtype);
        }

        [Fact]
        public void GetNameEn_PrefersEnglish_ElseTakesTheFirst()
        {
            // LcId 1033 is English (United States) and wins wherever it sits in the array; without
            // it the first name is taken, and a null array gives an empty string rather than null.
            Assert.Equal("Output", ECInfoConverter.GetNameEn(new[] { new NameType { LcId = "1031", Value = "Ausgang" }, new NameType { LcId = "1033", Value = "Output" } }));
            Assert.Equal("Ausgang", ECInfoConverter.GetNameEn(new[] { new NameType { LcId = "1031", Value = "Ausgang" }, new NameType { LcId = "1036", Value = "Sortie" } }));
            Assert.Equal("", ECInfoConverter.GetNameEn(null));
        }

        [Fact]
        public void DeviceProfileNo_FallsBackToTheChannelInfo()
        {
            // Wraps one profile in the device's Profile array, or leaves the array null.
            EtherCATInfoDescriptionsDevice Device(ProfileType profile) => new EtherCATInfoDescriptionsDevice { Profile = profile == null ? null : new[] { profile } };

            // A ProfileNo set on the profile itself is read directly; otherwise a ChannelInfo item
            // among the profile's Items supplies it, and a device with no profile gets 0.
            Assert.Equal(402, ECInfoConverter.EC_ToDeviceTable(Device(new ProfileType { ProfileNo = 402 }), 1).ProfileNo);
            Assert.Equal(5001, ECInfoConverter.EC_ToDeviceTable(Device(new ProfileType { Items = new object[] { new ProfileTypeChannelInfo { ProfileNo = 5001 } } }), 1).ProfileNo);
            Assert.Equal(0, ECInfoConverter.EC_ToDeviceTable(Device(null), 1).ProfileNo);
        }
    }
}
