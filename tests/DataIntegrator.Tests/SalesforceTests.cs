/*
 * Integration tests that copy rows between a PostgreSQL table and the Salesforce object Item__c
 * through the worker, then check the result by a direct Salesforce query or a PostgreSQL sum; a
 * third test checks the error text for a rejected client secret. Salesforce builds a
 * client-credentials connection whose secret is set with the test's system id, and Copy maps the
 * columns code, name and amount to Code__c, Name and Amount__c. Each test tags its codes with a
 * new GUID and filters on it, so records left by other runs are not counted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataIntegratorCommon.Setting;
using Xunit;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegrator.Tests {
    /// <summary>Salesforce through the replacement in stubs/Salesforce that .ci/servers starts.</summary>
    public class SalesforceTests {
        /// <summary>
        /// The secret is set with config.SystemId; passing "wrong" makes the token request fail in
        /// RefusedTokenGivesTheApiError.
        /// </summary>
        static ConnectionTaskSetting Salesforce(TestConfig config, string secret = "gardetra-secret") {
            var sf = new SalesforceSetting { AuthType = SalesforceAuthType.ClientCredentials, AuthDomain = "salesforce.localhost:8443" };
            sf.ClientCredentials.ConsumerKey = "gardetra-test";
            sf.ClientCredentials.SetConsumerSecret(secret, config.SystemId);
            return new ConnectionTaskSetting { ConnectionID = "SF", ConnectionName = "SF", DbType = DatabaseType.Salesforce, DbAccessWay = AccessWay.SaaS, SalesforceConfig = sf };
        }

        static MappingWorkResult Copy(TestConfig config, bool toSalesforce, string table, Action<TableMappingSetting> set) {
            var m = new TableMappingSetting { MappingID = "M1", MappingName = "m1", ConnectionIDFrom = toSalesforce ? "PG" : "SF", ConnectionIDTo = toSalesforce ? "SF" : "PG",
                SchemaNameFrom = toSalesforce ? "public" : null, TableNameFrom = toSalesforce ? table : "Item__c", SchemaNameTo = toSalesforce ? null : "public", TableNameTo = toSalesforce ? "Item__c" : table,
                SelectMode = SelectTableMode.Table, UpdateMode = DataUpdateMode.Append };
            // name maps to the standard Name field and any other column to a capitalized custom
            // field: code becomes Code__c, amount becomes Amount__c.
            string Field(string column) => column == "name" ? "Name" : char.ToUpper(column[0]) + column.Substring(1) + "__c";
            // The same three columns serve both directions; only the side holding the Salesforce
            // field names changes.
            m.ColumnMappings = new[] { "code", "name", "amount" }.Select(c => new ColumnMappingSetting {
                ColumnNameFrom = toSalesforce ? c : Field(c), ColumnNameTo = toSalesforce ? Field(c) : c }).ToList();
            set(m);
            // The IDs PG and SF used in the mapping match the two connections passed here.
            return config.Run(m, new List<ConnectionTaskSetting> { config.Postgres("PG"), Salesforce(config) });
        }

        [Fact]
        public void PostgresToSalesforceUpsertsByExternalId() {
            using (var config = new TestConfig()) {
                string run = Guid.NewGuid().ToString("N");
                // Codes carry this run's GUID so the later query sees only these records.
                TestConfig.PostgresSql($"DROP TABLE IF EXISTS sf_out; CREATE TABLE sf_out(code varchar(40), name varchar(20), amount numeric); INSERT INTO sf_out VALUES ('{run}-1','a',1.5),('{run}-2','b',2);");
                // Upserting on Code__c makes the second copy update the record for code -1 instead
                // of adding a new one.
                Action<TableMappingSetting> upsert = m => { m.UpdateMode = DataUpdateMode.UpsertByExternalID; m.SalesforceTarget.ExternalID = "Code__c"; };
                Assert.Equal(MappingWorkResult.HaveData, Copy(config, true, "sf_out", upsert));
                TestConfig.PostgresSql($"UPDATE sf_out SET name = 'c' WHERE code = '{run}-1'");
                Assert.Equal(MappingWorkResult.HaveData, Copy(config, true, "sf_out", upsert));
                var task = new ConnectionTask(Salesforce(config), config.System);
                var ds = new DataSet(); int n = 0;
                // Queries Salesforce directly through the connection's data access, outside any
                // mapping.
                task.DbAccess.SelectData($"SELECT Code__c, Name, Amount__c FROM Item__c WHERE Code__c LIKE '{run}%' ORDER BY Code__c", ds, ref n);
                // The -1 record, renamed to c, keeps 1.5 and the -2 record stays b with 2;
                // ordering by Code__c puts -1 first.
                Assert.Equal("c,1.5 b,2", string.Join(" ", ds.Tables[0].Rows.Cast<DataRow>().Select(r => r["Name"] + "," + r["Amount__c"])));
            }
        }

        [Fact]
        public void SalesforceToPostgresByBulkQuery() {
            using (var config = new TestConfig()) {
                string run = Guid.NewGuid().ToString("N");
                TestConfig.PostgresSql($"DROP TABLE IF EXISTS sf_in; CREATE TABLE sf_in(code varchar(40), name varchar(20), amount numeric); INSERT INTO sf_in VALUES ('{run}-1','x',3),('{run}-2','y',4);");
                // The rows are first loaded into Salesforce, then the PostgreSQL table is emptied
                // so only the read back can refill it.
                Assert.Equal(MappingWorkResult.HaveData, Copy(config, true, "sf_in", m => m.UpdateMode = DataUpdateMode.UpsertBySalesforceID));
                TestConfig.PostgresSql("TRUNCATE sf_in");
                // Reads back through the Bulk API, filtered to this run's codes.
                Assert.Equal(MappingWorkResult.HaveData, Copy(config, false, "sf_in", m => {
                    m.TableRetrievalModeFrom = TableRetrievalMode.Filter; m.TableFilterFrom = $"Code__c LIKE '{run}%'"; m.SalesforceSource.IsUseBulkAPI = true; }));
                // 3 + 4 = 7 shows both rows came back with their amounts.
                Assert.Equal(7m, TestConfig.PostgresScalar($"SELECT sum(amount) FROM sf_in WHERE code LIKE '{run}%'"));
            }
        }

        [Fact]
        public void RefusedTokenGivesTheApiError() {
            using (var config = new TestConfig()) {
                var task = new ConnectionTask(Salesforce(config, "wrong"), config.System);
                // Any exception type is accepted; only the message is checked.
                var e = Assert.ThrowsAny<Exception>(() => task.DbAccess.ConnectionTest());
                // The message carries the HTTP status and the start of the JSON error body.
                Assert.StartsWith("Salesforce API error: 400 Response: {\"error\":\"invalid_client\"", e.Message);
            }
        }
    }
}
