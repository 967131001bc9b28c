/*
 * Builds one HTML page that describes a single table mapping setting and shows it in the form's
 * WebBrowser. makeHtml first looks up the source and target connections by ID. It then writes the
 * CSS, a summary table and a flowchart drawn as a grid of table cells, whose column positions are
 * computed from the steps the setting enables. Last comes a detail table with one anchored row
 * pair per step, filled by helper methods that return HTML fragments. The designer's label
 * controls supply the captions through their Text, and their Name values serve as the anchor ids
 * that link flowchart cells to detail rows. For culture "ja-JP" some texts are written in
 * Japanese.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DataIntegratorCommon.Common;
using System.IO;
using DataIntegratorStudio.Common;

namespace DataIntegratorStudio.Tools {
    public partial class FrmMappingDetailView : Form {
        /// <summary>
        /// Runs InitializeComponent before anything else, because IniComponentsValue and every
        /// later render read label controls that only exist after it has run.
        /// </summary>
        public FrmMappingDetailView() {
            InitializeComponent();

            // Form-wide defaults are applied once, at construction. They are in place before a
            // caller assigns TableMappingSettingView and triggers the first render.
            IniComponentsValue();
        }

        /// <summary>
        /// Delegates all form styling to StudioUtils.SetDefaultForm and passes false as its second
        /// argument.
        /// </summary>
        private void IniComponentsValue() {

            StudioUtils.SetDefaultForm(this, false);
        }

        /// <summary>
        /// 表示するマッピング設定をセットするプロパティです。
        /// </summary>
        public DataIntegratorCommon.Setting.TableMappingSetting TableMappingSettingView {
            // The property is write-only. Each assignment rebuilds the whole page from the new
            // setting and navigates the browser to it, so assigning twice renders twice.
            set {
                this.SetTableMappingSetting(value);

            }
        }

        /// <summary>
        /// Turns the setting into a complete HTML string first and only then hands it to the
        /// browser. Building and display stay separate, and makeHtml needs no access to the browser
        /// control.
        /// </summary>
        private void SetTableMappingSetting(DataIntegratorCommon.Setting.TableMappingSetting log) {
            string sHtml = makeHtml(log);

            // The browser control receives the finished document in one step. Nothing is appended
            // to the page after navigation.
            StudioUtils.navigeteHtml(this.webBrowser1, sHtml);
        }

        /// <summary>
        /// Produces the full document in three parts: a summary table, a flowchart and a detail
        /// table. The flowchart and detail sections must agree on anchor names, which come from
        /// label Name values, so a link in a flowchart cell jumps to the matching detail row.
        /// </summary>
        private string makeHtml(DataIntegratorCommon.Setting.TableMappingSetting tableMappingSetting) {
            // Threshold for the extra flowchart column pair added later when a source preprocessor
            // exists. It is compared with the larger of the source and target step counts.
            int minimum_flow_row = 7;
            // Both connection objects are created before the lookups so they can be passed by ref.
            // FindConnectionSettingByID fills them from StudioUtils.ConnectionSettingList.
            DataIntegratorCommon.Setting.ConnectionTaskSetting conFrom = new DataIntegratorCommon.Setting.ConnectionTaskSetting();
            DataIntegratorCommon.Setting.ConnectionTaskSetting conTo = new DataIntegratorCommon.Setting.ConnectionTaskSetting();
            // The source connection is needed for its DbType (file or database source) and its
            // display name. The target connection drives almost every layout decision below, such
            // as file, SaaS or RDB target.
            DataIntegratorCommon.Utils.DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, tableMappingSetting.ConnectionIDFrom, ref conFrom);
            DataIntegratorCommon.Utils.DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, tableMappingSetting.ConnectionIDTo, ref conTo);

            StringBuilder html = new StringBuilder();

            // Every fragment uses AppendLine and also adds Environment.NewLine. The markup is
            // therefore separated by blank lines, which HTML ignores.
            html.AppendLine("<html>" + Environment.NewLine);
            html.AppendLine("<head>" + Environment.NewLine);
            html.AppendLine("<style type=\"text/css\">" + Environment.NewLine);
            // A font-family rule is emitted only when StudioUtils.GetFontName returns a non-empty
            // name. Otherwise the browser's default font applies, with sans-serif as the named
            // fallback.
            string fontName = StudioUtils.GetFontName();
            if (!string.IsNullOrEmpty(fontName)) {
                html.AppendLine(" html, body { " + Environment.NewLine);
                html.AppendLine($"     font-family: \"{fontName}\", sans-serif;" + Environment.NewLine);
                html.AppendLine(" }" + Environment.NewLine);
            }

            // The "list" table holds the summary at the top of the page. It has no cell spacing or
            // outer border and sets its own 14px font size, so the large body font size set later
            // does not reach its text.
            html.AppendLine("                table.list { " + Environment.NewLine);
            html.AppendLine("                    border-spacing: 0px; " + Environment.NewLine);
            html.AppendLine("                    border: 0px; " + Environment.NewLine);
            html.AppendLine("                    font-size: 14px;" + Environment.NewLine);
            html.AppendLine("                } " + Environment.NewLine);

            html.AppendLine("                table.list td { " + Environment.NewLine);
            html.AppendLine("                padding: 4px 10px; " + Environment.NewLine);
            html.AppendLine("                background-color: #ffffff; " + Environment.NewLine);
            html.AppendLine("                border: 1px solid #f5f5f5; " + Environment.NewLine);
            html.AppendLine("                } " + Environment.NewLine);

            // Colour classes for summary cells: "source" and "target" tint the caption cells of
            // the source and target columns, and "head" greys the header captions.
            html.AppendLine("                table.list td.source { " + Environment.NewLine);
            html.AppendLine("                    background-color: #c0d3ec; " + Environment.NewLine);
            html.AppendLine("                } " + Environment.NewLine);

            html.AppendLine("                table.list td.head { " + Environment.NewLine);
            html.AppendLine("                    background-color: #e5e5e5; " + Environment.NewLine);
            html.AppendLine("                } " + Environment.NewLine);

            html.AppendLine("                table.list td.target { " + Environment.NewLine);
            html.AppendLine("                    background-color: #caeae6; " + Environment.NewLine);
            html.AppendLine("                } " + Environment.NewLine);

            // The "flow" table is used twice, once for the flowchart grid and once for the detail
            // rows below it. Cells have no padding or margin, so the background images of adjacent
            // cells join into continuous connector lines.
            html.AppendLine("        table.flow { " + Environment.NewLine);
            html.AppendLine("            border-spacing: 0px; " + Environment.NewLine);
            html.AppendLine("            border: 0px; " + Environment.NewLine);
            html.AppendLine("                    font-size: 14px;" + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td { " + Environment.NewLine);
            html.AppendLine("            background-color: #ffffff; " + Environment.NewLine);
            html.AppendLine("            padding: 0px; " + Environment.NewLine);
            html.AppendLine("            margin: 0px; " + Environment.NewLine);
            html.AppendLine("            text-align: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            // Width and height classes fix the grid: process columns are 120px wide, connector
            // columns 30px, and rows 60px or 30px high. The column index parity in the loops below
            // decides which width class each header cell gets.
            html.AppendLine("        table.flow td.startendwidth { " + Environment.NewLine);
            html.AppendLine("            width: 60px; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.processwidth { " + Environment.NewLine);
            html.AppendLine("            width: 120px; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.linewidth { " + Environment.NewLine);
            html.AppendLine("            width: 30px; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.processheight { " + Environment.NewLine);
            html.AppendLine("            height: 60px; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.lineheight { " + Environment.NewLine);
            html.AppendLine("            height: 30px; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);


            // Flowchart shapes are drawn as non-repeating background images from PNG data URIs
            // embedded in the CSS, so the page needs no image files beside it. The cell text, such
            // as "Start" or "End", is drawn on top of the image.
            html.AppendLine("            table.flow td.startendleft { " + Environment.NewLine);
            html.AppendLine("                background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAWdSURBVHhe7ZzbbxtFFId/63t8iRPn0sZJSao2Nx5SRahVE3iqkHhBQoJK8BcWhIRAgrdKPEC5tEEigBBWEou0hMS52/Hd3l1zzniMEgRCQcQzO9ov2rg7u5E88+2ZPTs7U6tDwMdYAvLTx1B8wYbjCzYcX7Dh+IINxxdsOL5gw/EFG44v2HCMHMlqN6poVototxto18qw7QacdpOOWN0T0EEwHEUoFEM4nkI4EkMkMYRINCGPm4PnBTt2G5Xj33F29AK1swO0qiVR1qEfxrIs2rij6sntQWd0XNrkefQTCAYRjaeRGJ5AcmQKyUwWIboQvIwnBdvNOk72NlHc3SCpR1TSgRUIdjchk8WK3+Lf/wo1Qa8RhHTXERv//UBqBMMTt5GZXEAoOtA9yUN4SnD56Dfs/7pOEbtDexRxobAQylF6FXDTsHCXegS+iJIU2WM3l5Een+6e4AE8Ibh0uI3d3DdoVE4QDEVlpF6N1H9CyKaoduwWYnS/zi6skugZeVRftBbcrJWwvf4YtdI+JUUxBKwgB65yXBZNCdxAahTTd14X3biuaCt4b+MZCvnvKGIjsIIhHbxegFut07FFdj4+s4zJxVV5RC+0E+w6Djaffoz62aGI2n53xZeFm4+jOZocxtz9t8UFqRNaCW7R8+vGVx/CcWxqqLAs9Qau0xa5wdzKQ3rUGpSl6tFmJKvdrOGXLx7BpazVa3KZQDAsojn35H206mVZqh4tBLsUsbknH1AEBBCgKPAq/N2tQIjqQr0QZds6oIXg/Nqn4t7rZbk9unVwsfX0k26BYpQLPtz+AdXinujiTIHrUi8fo7C1JkvUoVRwx+1gd/OZzJZloSFwnQr570XypRKlgvfydIW7jhhuNI3uSw5gN/etLFGD0pY93clRd6bXc+P/SSAYQnE/L/fUoExwrXSAVrPKl7osMREL7VYd1dOC3O8/ygRXqNKBK3wTpANcN86q+S2YKpQJ5qFIfu41Hc4v6pUTudd/lLWwTV0Xd2HGQ1Fst2pyp/8oG4veWvsMtSJ105SImEzHdWFFEohO3Qec/o1usdZ0Oq1O8PMfP0eJMkyTBjj+Dh6GTY3ewM3lN2RJf1HWRfNLcr66TYdngQwMjsq9/qNMcGpkkroRR3QlpsJ14zldqeGsLOk/6iKYruowz0M2WDBVTkwASGQm5H7/UfqcwlNRVY/VXiV8/x3Kzsk9NSgVfO3WK+IxwsRuWtSJtuzsPVmiBqWC+RGJJdvtBu2ZJZnnaY3NLIklMipRKpi5ToIT6WuiOzMFrkssmUF2fkWWqEO5YObW3TdFV83zjb1Orw63770lPlWjhWDONBdfe088M3pZMn/3DkXv/Mo7CEVislQtWghmwrEkFl59V4xOezGzFrcYSqrmSC7PkdYF7Sa+82zEja8/QrNeosiOilduOsPNx9+Z1xbPrT7UJnJ7aCe4x87PX+LwxU8iC7UsXmwmD2iEWKPUaiAztYjppQeyVC+0Fczw2t/n64/RrJ1SNPPEPLqjaCCax9Adu4lIbBAv3XkglpXqitaCexzv5FDYXEOrWZbddv9ngnAzibXC7RZC0Tiuz97F6I2X5VF98YTgHsW9PA6218V8LpYs3iVfoWzRNLRx0sdy44NjGJ1eQmZS7fDjZfCU4B689oejuljYQrNaopKOkM33avolzrms9D+bgT5FpMqBl8hAEpnsLIYn5xGND4kyL+FJwedp1c5QpYguHWyLGSI2JT0shzQJyd051905yufp1pojtPcfsXQnyHH3Gx8ax+DIDSQyWa1WCv4XPC/4r3BlGuUTtBsV2M0KGtWyGBd2XftCfsZLPXn1QSSeomQpJZ7DY8k0XQjeXx91HuME+1xEm5Esn6vBF2w4vmDD8QUbji/YcHzBhuMLNhxfsOFYruv6Ax3GAvwB/4pfop6eLOgAAAAASUVORK5CYII='); " + Environment.NewLine);
            html.AppendLine("                background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            } " + Environment.NewLine);

            html.AppendLine("            table.flow td.startendright { " + Environment.NewLine);
            html.AppendLine("                background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAW/SURBVHhe7ZzbbxtFFId/ttfrS5zEiUMTJ2mqtCQYtQgotEBbJF6Q+oRAoiD+Pm4SQkKCF16QWrUqJQVULk2bNKE05EYurp34vus154zHKIAqJdB4Zof9oiT27Cry7Lcze85cEmoRCDCWsPwdYCiBYMMJBBtOINhwAsGGEwg2nECw4QSCDScQbDhGjmQ5tQrqlQKcRhVOdRdNpw7XqVFtQ+0TqMpWNI4IfUfjKURjCdg9/bBjPe3jBuF7wU23gVJ+DTubSygVN+CQ2KbrIIQWe0QoHKLX1FF15Hagg+LL8+QhOitswU72oWdgBL2ZCaQyWboRYuJ0v+JLwW69ivzqAvJrc6jubAlZ4UiEBEXYqDhnI22/dC5Dq+WR9Ca8ZlP8kUTvEAayJ5AZy8Gilu43fCV4d/s3rC/eoha7TOqoxVlRchCm7/2LPAh8aVi4Rz0Cv+4ZHMXw5HPoP3JMnqE/vhBc2HiAlbvXUS/nYVkxaqSRQ5P6KIRsatlNp0HP6zTGcueRHtZftNaCGxQg/fLdl6jsbCBqx4VYHWDRDgVuidQgJk9fRJyE64q2glfnZ7C+8C0FObZ4vtJHbR/QhhY8CtDcRg1Hjj+P8dw5Wa4X2gn2qHXMff0Z6rubIo3pdld8UPjycRoWTabx9IW3RSSuE1oJdig6nr36EVtGhAIoP+E1XWrTYZL8DuxESpaqR5uRrHazhl++eASXslavyWUCwbCI5t2T9/H206mVZqh4tBLsUsbknH1AEBBCgKPAq/N2tQIjqQr0QZds6oIXg/Nqn4t7rZbk9unVwsfX0k26BYpQLPtz+AdXinujiTIHrUi8fo7C1JkvUoVRwx+1gd/OZzJZloSFwnQr570XypRKlgvfydIW7jhhuNI3uSw5gN/etLFGD0pY93clRd6bXc+P/SSAYQnE/L/fUoExwrXSAVrPKl7osMREL7VYd1dOC3O8/ygRXqNKBK3wTpANcN86q+S2YKpQJ5qFIfu41Hc4v6pUTudd/lLWwTV0Xd2HGQ1Fst2pyp/8oG4veWvsMtSJ105SImEzHdWFFEohO3Qec/o1usdZ0Oq1O8PMfP0eJMkyTBjj+Dh6GTY3ewM3lN2RJf1HWRfNLcr66TYdngQwMjsq9/qNMcGpkkroRR3QlpsJ14zldqeGsLOk/6iKYruowz0M2WDBVTkwASGQm5H7/UfqcwlNRVY/VXiV8/x3Kzsk9NSgVfO3WK+IxwsRuWtSJtuzsPVmiBqWC+RGJJdvtBu2ZJZnnaY3NLIklMipRKpi5ToIT6WuiOzMFrkssmUF2fkWWqEO5YObW3TdFV83zjb1Orw63770lPlWjhWDONBdfe088M3pZMn/3DkXv/Mo7CEVislQtWghmwrEkFl59V4xOezGzFrcYSqrmSC7PkdYF7Sa+82zEja8/QrNeosiOilduOsPNx9+Z1xbPrT7UJnJ7aCe4x87PX+LwxU8iC7UsXmwmD2iEWKPUaiAztYjppQeyVC+0Fczw2t/n64/RrJ1SNPPEPLqjaCCax9Adu4lIbBAv3XkglpXqitaCexzv5FDYXEOrWZbddv9ngnAzibXC7RZC0Tiuz97F6I2X5VF98YTgHsW9PA6218V8LpYs3iVfoWzRNLRx0sdy44NjGJ1eQmZS7fDjZfCU4B689oejuljYQrNaopKOkM33avolzrms9D+bgT5FpMqBl8hAEpnsLIYn5xGND4kyL+FJwedp1c5QpYguHWyLGSI2JT0shzQJyd051905yufp1pojtPcfsXQnyHH3Gx8ax+DIDSQyWa1WCv4XPC/4r3BlGuUTtBsV2M0KGtWyGBd2XftCfsZLPXn1QSSeomQpJZ7DY8k0XQjeXx91HuME+1xEm5Esn6vBF2w4vmDD8QUbji/YcHzBhuMLNhxfsOFYruv6Ax3GAvwB/4pfop6eLOgAAAAASUVORK5CYII='); " + Environment.NewLine);
            html.AppendLine("                background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            } " + Environment.NewLine);

            // "startenddown" is used for the final End cell when there are no success or failure
            // handlers. "startenddown2" below centres its image and is used when the End cell sits
            // between the On Success and On Failure branches.
            html.AppendLine("            table.flow td.startenddown { " + Environment.NewLine);
            html.AppendLine("                background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAWaSURBVHhe7ZxbbxtFFIDP7nq9dmyniZMmqalpiUiTcm9RCyp54AneEA9txR8EoVZC8NRnboFWtJWQIGlcGujFSeoQO/H9smvOOTsOEWqlEiWe2dn91PV6Z7dqZ77M2bnG6CMQElzX5bNlWXwOA6Y4h4JKpcJHmAiVYNM0+QgT4cptCIkEa04kWHMiwZoTCdacSLDmhEqwacX5CBNajmR12w1o1yvQo3OzCl63Db1eG7qdDt+343GIxRwwbQecZAZizggkUmN81o3AC/Y8F6pbj/B4CPXyJrRq25xmGAbeNfzz3nf+K+DnGD/wi599/2wYJotOT+QgnT0JmeN5sCybHg4sgRTsYo3cfrwM2+sFaFSegmFa4jBZEkNe6eMFQL3sm7/3Peh7dLh8JEcnYTw3B5P5N8CygxfeAyW4+vdj2PzjNp8NM4bv0xgL9Wvr4UNFQ8I9twd9PNLZEzA9+y6MTp0ST6hPIATvlB7Ck+Xv8b26A1Ys7tfWI5L6PAay3W4LnJFj8NLZRTg2dVrcVRelBXewgfTgzg1o7pYgZif88Dtksc+CQngPRSfSWXjl3Md4Hhd31ENZweurN2H9/i8oFlu7GI5f8HU6PLDUvL6LLfYmzMyexxp9SdxQC+UEUxi8t/SVX2vjVGtVM/sfsPh62OhzRsZg/oPL3C5QCaUEt5s1WF26ho0aF9+1weqecEMMw8zC4lXuW6uCMiNZFOp+//YLbswETS5BNdfEYLP83efQalRFqnyUEEz9zZUfvkSxFr5vg7teilr3pmVDYek6uL2uSJWLEoILN7/hEBdkuQMoD31sfBVufS1S5CJdcOnPX6Gxs8E/+bpgmDa0drdg4/5tkSIPqYI97E9Sd8iykyp0bw8NyouF/Xbq5skO1VIFUwFQOFO+K3QAKE+0gHO9cEukyEGq4HJxBUOzvvOz9NqpFFfFlRykCW7slqDXrPvxTFsM6HaaUC9viOvhI01wfbsopvf0Fcxh2rJ49ksW0gTXKiUWrDuGYUGzuiWuho+0Eu57tHxG5/AswFrcbrXExfCRKFjZWcpDx5IYqKT90zS/i5r9C53hsXVHXAwfaYKToxM8ca47NM6eGp8WV8NHmuDMZJ5HshSbjj5UKG80v50amxEpw0deDc5MgE3rkDUWTK8gE8NzOpsT18NH4usfYCL/GniuGtNqRwHlbTx3RlzJQarg6dnz+GloGaY5T/gnN3dRpMhBqmAa5ZmZu8BLUXWSTHmhxflTs+9IXywvVTAxPXsORsamecJfF6jlnMiMw4m590SKPKQLJl698AmvhKA9RUGH5FJonrv4qUiRixKCacHawuJnXDhBlkz/fxcj0fziFQzN8gY39qPUslnayXBv6ToWlCdle8pBoQKkvUv0bf7SFXBSY5yuAsotfKd38cqP11D2Lg/xqS6Zis/rdcByUrBw6TIv1lcJZbeuPFn5CZ6u3eG1TUe5g/CgULHxZrROC/vzr8PLb34o7qiFsoKJVq0Ma3dviF2F+E5DybJFc2mR2F4b4skMnH77I+wFTPk3FURpwQPKxQIUV3+GbqvKQ38yavSgxlI4jsWTkDvzPmRPLoi76hIIwQN2Ntdg88FdqFc2sFtFG8AtzAHJpruHL5yLBg9qF3heD1LYXz9+6i3e8R8UAiV4AP2Sla1Hv3HN7mD4JsMkm5bHCNv/u4bvFQOeaSkvd9e8PtgjGZjIzUM2fxbiibT/TIAIpOD9kOza9jpUS39BtVzEMF5HSWKeeS+UP082yaRa6j9Pz8awNZzJ5iA9medZoCBK3U/gBT8L+hVKnVYNOo0qtFu74HW7/qzVwDPmmPrZVtwBJzEKcayldiIFiZS6O/UPipaCI/5FiaHKiKMjEqw5kWDNiQRrTiRYcyLBmhMJ1pxIsOYYnheiXWChA+AfpW9lS69PoaoAAAAASUVORK5CYII='); " + Environment.NewLine);
            html.AppendLine("                background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            } " + Environment.NewLine);

            html.AppendLine("        table.flow td.startenddown2 { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAXFSURBVHhe7Zztb9tEHMe/Thw7D3WbNOu6du06xrp2ILRNohrreIMEEm9AQpuAf5AH8QIJwTtegKZJsAfBNJC6tdvoUJd2SdMlbZoHO7a53/mCxqS9GKy58+HPqjr+2at6/vjO97vz1QgZSNCWlNgmaEoiWHMSwZqTCNacRLDmJII1JxGsOYlgzUkEa46WI1lurwO3tQPP7cLr7KHf78L3euyIEZ2AEGbGRsrMwso5yNhsWyjCsgviuD7EXrDf97BXr2Bv+yFajRoT2kDAYiH7R19GyoBhUEM1kDuAncGKHgYBP8TOQiqdhpUfQ6E4hZHyDJzyNL8R4kwsBfdZDd2prGFncxWd3TpzFXA5qVSajPJzDO7zWanPgUSLj/SzgsBnGx8B+/955xBKU69i/Ogiq+k5cVJ8iJXgve0NbD34Fa36BhNoIG1muFD6fBDwS8OEUytBn0fGpzDxyjkUD8+JM9QnFoIb1XVU7vyELnuuUpNpsJp6UFKfB10mqtV+32XNeAlHFy+gOHlcHFUXpQV395tYv/U92s0qMlYkVgVItOf2WPNdxtzZ95BzxsUR9VBWcGX1Orbu34RpWuz5aoqoWgRBH33PxcTxs5g9vSyiaqGcYN/3sHbtG3SbNaSt7NCb4heFLh+lYFahhIULH7F+gSWOqIFSgt1uG3eufsGawCDqQMWIgN2YMEwsLF+CnR8VUfkoM5LluR2sXPmMf46bXCKVpt85YGX4HL1OKwoqgBKC6e5fufIl60Slolw2ptDvTjfnnatfsWa7K6JyUULwvRvfMcterOUO4Clc6GP1+rciIhfpgqvrv6H1ZAupGDbLz4N6/b29bWzeuyki8pAqmPp3ldWfeY7L7v0oqAM0ypbJ4vH9X1hW0BdBOUgVvLl2nQ8FRpMBekHpHd2yldVrUUASUq9s/dFdpHnvU09Spoknj1bFnhykCW7vbqPf3efNma5QHabedGtnU0SGjzTBVOgUS4tUH6n6T7Cy0TTm/1JwZ7fG817dof5Fe7cq9oaPtCvsex32XePaO4DVYppilIVRq9XCer3Om8uhkbbgVm4g6DaVmQI8KGhq0bBGkJ15C6E/PNGUgjqOI2+y4c/ff0Rjc02M4epLwPLg0UMzOH7ufREZLtKaaDtf5LNGuhOyPN92ymJv+EgT7EzM8uZLodnKlw6VLfR9OOUZERk+0gTT6y5mdoSugojoSIh0xsJIaUrsDx9pgonS9KloolxT6PlbOroo9uQgVfDU/BJPI3RspnmZgpCV8U0RkYNUwTT/e+TkEvquGpPjLxN6T2vixFmkTbkrI6QKJiZPnEOhOMlfLtcFeuzYI+OYPnVeROQhXTBxcukDPtBCS0biTlQGA/PnP4wCklFCML3NsXjxU542xVkyX9PE0qKF5cswM1kRlYsSgolMroDFtz/ho9Nx7FlTj5lSvlMXL8MuFEVUPuq9+O65WLv2NbqtBsshbeWnE+ny0WQCrTxcWP4YpqVGzR2g7NKVjZWrqK3fFpJpsZk4oBDUJFNvuTxzGsfeeEdE1UJZwUS7+RgPb/8gVhWymkEvCIhjMqExdL/fg5UbxdyZd3kWoCpKCx6w8+guNtduwO3siho9/DdB6DLRxAHV2IxdwJH5JRyafU0cVZdYCB7QePwA1T9uod2ocsF81eGBLwAPeaeP5ObGJnB47gxK0/PiDPWJleABbmcP9Y0VNLbuo7ff5DF694me1ewb339R6X9fBrYNQ5ausXSHsPKjKE2ewPix12HnHB6LE7EU/DRet8VXRuxWH2KfPbP7vX0uh9U7JplqN2WC9IdYovMHRKWOml16ptJ5NHRq2nkUSpNwyrNsO6XUSsF/Q+wFPwsVpsc6ZW5nHx6T3Ws34budp+aeyXTIm/e0leN/RsnOj/FOXNYZf+GarzraCU74J8qMZCUcDIlgzUkEa04iWHMSwZqTCNacRLDmJII1xwiCIBno0BbgL2g1Yqizp7MVAAAAAElFTkSuQmCC'); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            // Horizontal connector between two adjacent cells in one flowchart row. It is centred
            // so it lines up with the middle of the process images beside it.
            html.AppendLine("            table.flow td.hline { " + Environment.NewLine);
            html.AppendLine("                background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAC9SURBVHhe7duxCQQxDABB6wtw/y06cA33/3BVDDuJQOmCMs3zs8L6vDOoAuMKjCswrsC4AuMKjCswrsC4AuMKjCswrsC4AuMKjCswrsC4AuMKjCswrsC4AuMKjCswrsC4AuMKjCswrsC4Oec89941M+8qgv/T6N579T6K60TjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AtLW+7PQSGeJGNR0AAAAASUVORK5CYII='); " + Environment.NewLine);
            html.AppendLine("                background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("                background-position: center; " + Environment.NewLine);
            html.AppendLine("            } " + Environment.NewLine);

            // Three process styles differ only in their image. "process" marks source-side steps,
            // "processgreen" marks target-side load steps, and "processbrown" marks the no-data,
            // success and failure handlers.
            html.AppendLine("        table.flow td.process { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAK3SURBVHhe7d3LT9RQGMbht6eXuQ84BhzEiAs3xJi48f/fm6grjYmJYojgCEhmmGvbaf2+dowzAbY6/fL+iAR7CJuH9pyyOMfLJdxTJiPDaYJ5mmORZsD938r+YZ7nIfId6qGHTiNA4LzVyO3uAM4xGKX4erXA9SSGkx+m1/SfJx/s/5cXHmrhYSl8u80Az3p1PN6NivH1NoBTuVPff5/iahzD93LBXQ1I+lvDtqf1+1K/TDMPvU6EV4cNRIFbjawBz+UR/OZkgnmcCC5Bq5YyLmUWjSIfr5+20ar5xfWSWojffptgQdzKpmYyLSNJlnh3OinWT1oB/OnHFDcznW+JW+XUTg2nixQfzsbFNbcU6pNfc4Ry6xK3+qmhTsGn1wvEcje782EsazFZIRPXTGqpU+25vA25C1kxl69CzFK+PKt/jhZw8zgT8dVVZiYlnSWZAMsn+lrMQ5IJcCbvT5x/7VWQ5rqqJq7ZlPbv37SYyQhsPAIbj8DGI7DxCGw8AhuPwMYjsPEIbDwCG4/AxiOw8QhsPAIbj8DGI7DxCGw8AhuPwMYjsPEIbDwCG4/AxiOw8QhsPAIbj8DGI7DxCGw8AhuPwMYjsPEIbDwCG4/AxnPr29IyW6mtC323sfcws5Ga6g5Krh4I8Oois5XaOt3z/8/ewsxOatoVW9ffiaBbCvMxbSeVTMV0vxvCPWgGaIY6D5eDrPrpzVqTx/N+Jypfk14+aSMVYN7F1U8N0yXw4rBV/L8A7rVCPN9rICmORiJyVVO7WHCPHkZ4JHevtnGszufBFF8u5+XBHI6nJFUlJVREPbvsqBfh+KBdDki3Dsa6uEnw8WxcbCatu4brjqWE3s4UTvV0kVyTddTxQQv97ubhWHecfFZ2OU4wGMUYztLiWDsib1eKpu+57bqP/k4Ne+2wHNgI+A2HlPjOY4NCdwAAAABJRU5ErkJggg=='); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat;");
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.processgreen { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAKJSURBVHhe7d1Nb9NAFIXh65nYDklM0gAL1EiIRVkh/v+/QEJCQuqODQuaNClV4u9y7zgptGnXjY/O27pSPVE3T2diZzGO7jR5pm1dyW1dS9HUUulhL4y6IfZCHQxiP5DUexn7WMZxHMae6kngX/lWfv7ZSNO24Y8F1H8/2IunZN13OLx3shhlcj6ahNH/ewBctY18Wy+lKEsZOLc/2xVFxD2lHs/L+q6VJE7k83QuQ53dh+6Bc12Ov65+i9P/ici+CNqrjNEga111v8zfSZak4XyYpjZgM9d+IW4/MzNTs5X3+2YlbXe6A768uZamacTZi4jb28wugOos/rFZhnOuUtir3VY8YTEyZD2u8124+3FXxS5Mbc5cnLqZHInZunWZB3GGlZmu80JcoUs0efEy06LVJbpqDtdbDCqdwXbL5Ozuie+/eAVRey8mLm4m+/DzSAYXgcEjMHgEBo/A4BEYPAKDR2DwCAwegcEjMHgEBo/A4BEYPAKDR2DwCAwegcEjMHgEBo/A4BEYPAKDR2DwCAwegcEjMHgEBo/A4BEYPAKDR2DwCAwegcEjMHgEBo/A4BEYPAKDR2DwCAwegcEjMHgEBu893paW4WS2LnbuaO9h1v8Crm2jlHgfthNmeCXOixsNEgUmMVqtmtqzHNzb4VCaVom5TMNklq0eb9JX4rI4ldQPOIfBsp3fZ+mwu036NJ2HjSs5i/ufGZZqeaGmVgB+nSSymGRSEbnXmV2tx/k4k7NkGM7df9DxYTKVhQ4Ysq3fhO5PZmWHPRbp/WgsH7PpfkSOH4y1KQu53KzENgr3rtsanp1udrVsEzKOnFzM5jLbz9xDzz7a7kahl8VObqtSSsW2bcNJfRoZmC299ni7bBDLmV5M2QXVcSJ/AYRv7c4lj2zpAAAAAElFTkSuQmCC'); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("            table.flow td.processbrown { " + Environment.NewLine);
            html.AppendLine("                background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAALFSURBVHhe7d1LaxNRGMbxJ2dmcqsJLaZt8JZaC4KLioog6ErxCwh+RkFcuBR0KdSCCO3O2gr10hZbozVtc5tJfN/TKb3Yrk1enh8UMnOy+/OeTLo4yfQFztBq1LHX+IFOcwdxey+9S4MgzBWRzZdQKFVQKJ9P7/7r1MBbq4tYW5pHL4nlHQ4Z/5dJV2kQaLZ+vycvegjCEJPTdzAxfTtdPXQscLfdxPLcc7RbTQRRVu4cRmXgwXJ8LvtIuh1kc3nM3HuCbKGc3j8SuLW7jaW3zwAXydByYoeNZtSJTrptXL//FMXyuL/vDhaX515AxlbiBow7hLSZk3ZhlMfKu5eyc8vHq/CBvyy8RtJL/BvYdrjp7iufzPj84ZW/dnGnifr6JziZXrLBBSH+bK76bz+uviZxXcht2RC/XcvA/tLB3fn5DRkpTrbos1Rj6ytct73L6TVI/3fht+hua1cv9++SKUnchtOvSJxgew6aOsa1yz9spa/JKAY2joGNY2DjGNg4BjaOgY1jYOMY2DgGNo6BjWNg4xjYOAY2joGNY2DjGNg4BjaOgY1jYOMY2DgGNo6BjWNg4xjYOAY2joGNY2DjGNg4BjaOgY1jYOMY2DgGNo6BjWNg4/wpO2STtnVBlDtx9jBZ4I/HcgFclB+RKz2flEyRwNrWFUvj6DGwOXo4eLFUgRutTqMXd7lNG6Ittelo9RrcyFgVUY7btCkSOMjmUapc2v+aNHXrMeJOi1NsgDbUQ95rsw/9tQ98buwCqjN3/W8jMfLwOog7MTWL8njN3zv2szrrH+exsfIeoYy3PGPzFNoh4RNq3K7Erd3ExRsP0pUTgVWj/h2rC2+g50gHYSSRAz22NF2lgSLp+v0ESRz7oazNPpLJvZIu7jv1l8/UTn0dvzeWsbe9CT0V/oy30X+iu6s+HBfKFYxOXpUHqsvpylHAX5V6AMNbv+rNAAAAAElFTkSuQmCC'); " + Environment.NewLine);
            html.AppendLine("                background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            } " + Environment.NewLine);

            // Vertical connector. text-align right lets a short label such as "Yes" sit beside the
            // line instead of on top of it.
            html.AppendLine("        table.flow td.vline { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAADKSURBVHhe7d2xEYMwEEVB2cyQ0n9xNEKCHaiKvbeJ/sWvAH3evzXI8zzrPM99+b77HeO+771mGBf4OI69ZhgXeJoC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMGxd42Edv8wJf17XXBGv9AKLUDT7COD93AAAAAElFTkSuQmCC'); " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("            text-align: right; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.line2 { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64, iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAD + SURBVHhe7duxEYUgEADRAx0DQwux/zpMTayAChT/d4Yq9vYlHGTMJiSU9y + SaK3Ftm1jl0MdawrneY4pj1SBp2kaUx6pAmdkYDgDwxkYzsBwBoYzMJyB4QwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYLhUgUspY8qjtNbe53nwl5/nOY7jiH3f477vccr1fRpdliXKdV1vhgt/aq3Rex87ti/wuq6R6n9wRj6y4AwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYDgDwxkYzsBwBoYzMJyB4QwMZ2C0iB8WmSqKwVQL1gAAAABJRU5ErkJggg== '); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            // Corner pieces for the turns in the flowchart. lineleftdown and linerightup form the
            // "Yes" route from the decision back to the load row, and the four corners together
            // draw the On Success and On Failure branches around the final decision.
            html.AppendLine("        table.flow td.lineleftdown { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAADmSURBVHhe7dsxCsQgEEDRcbEU8f4n8xQ21rK7hpziz38QQtINH7Sa8v0LYX3et6AMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYDgDwxkYzsBwBoYzMJyB4QwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRgu1Xbh3jvmnNFaC/rYd74xRq7Aa62otUbv/f3Dl+qILqXEOef9ysE7GM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYDgDwxkYzsBwBoYzMJyB4QwMZ2A4A8MZGC5V4Lulk2hT55Eq8N1Luk8eET+aEiQlrIjRmQAAAABJRU5ErkJggg=='); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.lineleftup { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAADvSURBVHhe7dsxCoRAEAXRnlWMTL3/3YzFVBDU3R08Rf160DR0Wskk056fCnFdV9/DMPSd4PPuCPu+90kSFbi11idJVOBEBoYzMJyB4QwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYDgDwxkYzsBwcYHTfjZEfT7btq2O46hlWeq+7/fKNY5jVuDzPGtd15qm6b1w/bPO85wVOJGPLDgDwxkYzsBwBoYzMJyB4QwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYDgDwxkYzsBoVV+2+iq3KCpwCgAAAABJRU5ErkJggg=='); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.linerightdown { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAADlSURBVHhe7d2xjYRAEABB9j2SwCT/eEjihAsG/yfxSdR2ObB4ozbWGjGeP0tYP+8zqALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMK7AuALjCowrMG5c1/Xc972MMd5Pru+e3bquU8z6b3w+n+c8z6mG3rbtffNNtz56HMey7/t78nUH4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMKzCuwLgC4wqMmy7wbD96my7wd7twHsvyC792H30jNrCbAAAAAElFTkSuQmCC'); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            html.AppendLine("        table.flow td.linerightup { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAADhSURBVHhe7duhEQQhEABBDgQWR/6JkQBFABju/6qIYnbasIsdgeJ5/1Ige+9Ua70bX75nGGOMO8UQLnAp5U4xhAscjYHhDAxnYDgDwxkYzsBwBoYzMJyB4QwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhwgU+59wphmfO+a61Us781l/c3ntqrd0bvnDfR6PxDYYzMJyB4QwMZ2A4A8MZGM7AcAaGMzCcgeEMDGdgOAPDGRjOwHAGhjMwnIHhDAxnYDgDwxkYzsBwBoYzMJyB4QyMltIPPs8bB2G+4K4AAAAASUVORK5CYII='); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);

            // Decision cell used for "Has Data?" and for the outcome split after the last load
            // step. Its height is fixed at 40px, smaller than the 60px process rows.
            html.AppendLine("        table.flow td.judge { " + Environment.NewLine);
            html.AppendLine("            background-image: url('data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAHgAAAA8CAYAAACtrX6oAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsQAAA7EAZUrDhsAAAdFSURBVHhe7dyJUxNJFAfglwAhN4RAQhBQFIEVdNdzPfb429f1FlddxeUUgQAJSQi5T5J9r6c7TEZRjhwzk/lVWVEbqpSvXvfrqZ42VTHQIUnsrbPPPt8E++yEdARwIvwZdpeeQT6bYn+22l0QmH4Iff7L7M96jq6BkwS7/BxymSSYuy1gMpnZ31erFaiUi2BzuCEw9QDcOobWJXAytAahlReQzaQQtofBmkwmPiqF/tsSdAnsDhcMX70P7uErfFQ/0RVwIkywLyGXpor9Nqwycmib043Qv+LUrR9oXQATbHj1JWRTJ4dVRg5td7nBP6kPaE0DJ8KrEF55jWtsAkxdZ4NVRkBXD7GiHX3gv3oXoSf5qPaiSeBkaBVCq42FVUYJPTx5F9do7UFrCjjBYF9BHrviZsEqI4e2Ytc9PHkP+jQErQngRGiFw6ZaBqtMPTR23Qz6Kh9Vb1QNTBW7i11xIds+WGXk0L30wIS6bhVXtCqBE7vLbI2lJ09qgVVGDk1PxmiN7gtM8VH1RFXABzuLEF57o2pYZZTQ/iu3oX9kho+2P6oAjm8vwt5nbcEqo4T2Xb4Nngvth24r8H7wE0QINpfRLKwyddA2Bwwh9MDoNT7a+rQFeD+4AHs4FRfyOQ5r0jysMhI0/qJmzGoDH07dA6OzfLR1aSkwwYZX56FYyOsWVhk5tKXXCv7JOy2Fbgnw/tZHto8tF0sAHQKrjIAGhO6y9EAA99EDY3N8tHlpKnBs8wNW7Gsol8sA5u6OhFWmBl0pQ3d3N1b0XfCOX+ejjU9TgGMb/+J2Zx5K5RKYzJ1ZsT+KgK5WStDT3cO2V96LP/PRxqWhwNEv79l2p4ywYMCeKAJaVDRtrwYvNQ66IcDR9bcQ2XgPxWIRK9aYis8SAV1FaIvFAkNYzYMTN/no2XMu4Mj6P2w6LhiwDYscuhehvRdvwNDELT56+pwamL44SrCbCFsoGGtsk3IEjfvo3l5sxG5gRd+C0/6UTwxMXxbBqTi+9QHy+c7Zx7Y7NWh6Mma1gmfsOlb0zRP/3H8IXKlUIPblLcS2FrBic0bFtik1aFbRNvCOzYL30k0wm6WjwMflWOBq5RCiG+9gf3MB8vTkyVhjVZEj6DJYe60wMD4Hg9iQmcxd/Cvq8xVw5fAQG6d3uMZ+xK64YDygUGkENG2vLBZao+ewIfsFzF310DXgSrmMqO8girAl7IoNWG1EDt2DXfcgQY8jNO6pKaZiIVuNb35A3AX25MmA1WbqoLt7EHkWPOPXwZyKbEJ06xPuZfOI22XgajQ1NzQkSzIl29oUHQsuwt76Gyhm07gFoiqm7oy+iUaNqDWSHlUvHTLA9djuBN/EbfCOSqdJvmqy4ttLEP48D4UcQrPp2oBWY+pg6amXzQV+dkxomo2LHLtN2t9Zhr21eSjmUnxdNqDVEDks66AR1nflDgyMfPtE57HAIge7qxBeeyUdiKtB4zca0i2NYBIVK53gvAf9ge+fyf4hsMgBvTay8hIrOi2raAO62ZHDShXrZK+49p/wsP2JgUUOQmsQprcN6qZuA7rRUcKyNZbBnu6V1lMDi9A7ubvL9FrJ0YtgFAP6fJHDshOZdrpm4uzvKp8ZWIRurgktP4dCJskP1Gn/bHO7QhSsYgmW3mScenDuG4HODSyS3PuCFf0M8mms6DO+Zd+pEbDVcgmsTqrYh+D2XeKj50vDgEVSkQ3YXXoO2XQcl2jpZhsD+tsRsHTjj93pgcD0A3ANXeSjjUnDgUVS0S12N1UuvY9rtAEtj4CtHhbB5hxgd3a5Bsf4aGPTNGCRVDSI0E8NaMzXsI8QdpSPNidNBxapQacQusOm7hosXb7mag2sSMuARdKxIOwsUkXHpeM/Zv1CM9gKwlboDi4PjMw8Aqe3NbAiLQcWScW2YYfuj0xFERkrWkfQR7BFsLoGYYTWWO8FPtratA1YhFX08gvIJiNg1ji0gK0grN09BCNT91tescq0HVgktb8DIdxeZRJ7YKZmTEPQNVhsnhx9Phim7c7ACB9tb1QDLJJGaLohNnOgfug62H4fu7nWqRJYEdUBi6TjCL3IoanrVhF0DRa7YgY7g7AedcGKqBZYJBPfxa77GZ+6qeuWzo21IxLsIVZsiU3FIzMPweEJ8FF1RvXAIvXQUkXjPx+xpfFmRfrp1K+xWoAV0QywSOYgBDv/PYUsQrMnY02cuqWKlZ482Qn2p0c4JQ/zUW1Ec8AimThCLz1BcNxeNXjqlmD5VNyP253p37BitQUrollgkWwiDMFPT1hFnxdaDksVO3rtN/z081FtRvPAIgS8vfA3ZJKnh5bDOtw+uDD7OwPWQ3QDLJJLRGBr4S9sxiLQRQcPvgMtYA/L1BUPwdjsn2DDTz1Fd8AiWQb9mE3hXWwffQR9BEvNkx9h/8BPfcGK6BZYhJ5xBz8+xoqWoCkE60DY0TmEdesTVkT3wCKFdByCuI+mjOI+ttfpYb/XdwD+B6eh+zA1pOWuAAAAAElFTkSuQmCC'); " + Environment.NewLine);
            html.AppendLine("            background-repeat: no-repeat; " + Environment.NewLine);
            html.AppendLine("            background-position: center; " + Environment.NewLine);
            html.AppendLine("            height: 40px; " + Environment.NewLine);
            html.AppendLine("        } " + Environment.NewLine);


            // Used by the left label cell of each detail row so the caption stays at the top when
            // the detail text on the right is tall.
            html.AppendLine("             table.flow td.texttop { " + Environment.NewLine);
                html.AppendLine("                    vertical-align: top; " + Environment.NewLine);
                html.AppendLine("                    padding-top: 5px; " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

                // Right-hand cell of each detail row and each cell of the nested detail tables.
                // The fixed 800px width gives SQL and other long text the same column width in
                // every step.
                html.AppendLine("                table.flow td.flowdetail { " + Environment.NewLine);
                html.AppendLine("                    text-align: left; " + Environment.NewLine);
                html.AppendLine("                    vertical-align: top; " + Environment.NewLine);
                html.AppendLine("                    padding-left: 10px; " + Environment.NewLine);
                html.AppendLine("                    padding-top: 10px; " + Environment.NewLine);
                html.AppendLine("                    padding-bottom: 10px; " + Environment.NewLine);
                html.AppendLine("                    width: 800px; " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

                // GetFlowDetail picks one of these two classes by the parity of the step index, so
                // consecutive detail rows can be styled alternately.
                html.AppendLine("                table.flow td.odd { " + Environment.NewLine);
                html.AppendLine("                    background-color: #fafafa; " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

                html.AppendLine("                table.flow td.even { " + Environment.NewLine);
                html.AppendLine("                    background-color: #fafafa; " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

                // Right-aligns the back-to-top link that GetTopButtonRow places under each detail
                // label.
                html.AppendLine("                 table.flow td.topbutton { " + Environment.NewLine);
                html.AppendLine("                     text-align:right; " + Environment.NewLine);
                html.AppendLine("                 } " + Environment.NewLine);

                // Bold coloured captions for the "Source" and "Target" labels placed above the two
                // flowchart rows. These lines are appended without Environment.NewLine, which
                // makes no difference to the rendered result.
                html.AppendLine("                 table.flow td.sourcetext { " + Environment.NewLine);
                html.AppendLine("                     text-align:left; " + Environment.NewLine);
                html.AppendLine("                     color: #3271a8; " + Environment.NewLine);
                html.AppendLine("                     font-weight: bolder; " + Environment.NewLine);
                html.AppendLine("                 } " + Environment.NewLine);

                html.AppendLine("                 table.flow td.targettext { ");
                html.AppendLine("                     text-align:left; ");
                html.AppendLine("                     color: #059c88; ");
                html.AppendLine("                     font-weight: bolder; ");
                html.AppendLine("                 } ");

                // "head" is the section caption inside nested detail tables, and "head2" the
                // lighter caption for name/value pairs such as Connection, To or Subject.
                html.AppendLine("                table.flow td.head { " + Environment.NewLine);
                html.AppendLine("                    font-weight: bold; " + Environment.NewLine);
                html.AppendLine("                    background-color: #e5e5e5; " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

                html.AppendLine("                table.flow td.head2 { " + Environment.NewLine);
                html.AppendLine("                    font-weight: bold; " + Environment.NewLine);
                html.AppendLine("                    background-color: #F5F5F5; " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

                // コードブロック用のclass
                html.AppendLine("                .codeblock { " + Environment.NewLine);
                // Rules for the codeblock class: the element fills the available width including
                // its padding, keeps its lines unwrapped and shows scrollbars instead of growing
                // wider.
                html.AppendLine("                    display:block; " + Environment.NewLine);
                html.AppendLine("                    width:100%; " + Environment.NewLine);
                html.AppendLine("                    max-width:100%; " + Environment.NewLine);
                html.AppendLine("                    box-sizing:border-box;      /* paddingを含めて100%内に収める */ " + Environment.NewLine);
                html.AppendLine("                    overflow-x:auto;            /* 横スクロールを許可 */ " + Environment.NewLine);
                html.AppendLine("                    overflow-y:auto;            /* 縦も必要なら */ " + Environment.NewLine);
                html.AppendLine("                    white-space:pre;            /* 折り返さない（横スクロールにする） */ " + Environment.NewLine);
                html.AppendLine("                    font-family:Consolas, Menlo, monospace; font-size:12px; line-height:1.5; " + Environment.NewLine);
                html.AppendLine("                    -webkit-overflow-scrolling: touch; /* モバイルでの慣性スクロール */ " + Environment.NewLine);
                html.AppendLine("                } " + Environment.NewLine);

            html.AppendLine("</style>" + Environment.NewLine);
            html.AppendLine("</head>" + Environment.NewLine);
            // The body font size is large, but both table classes set 14px themselves, so it
            // reaches only text outside the tables.
            html.AppendLine("<body style= \"font-size: 55px;\">" + Environment.NewLine);

            // The summary table is fixed at 1000px and centred. Its rows use four cells, or
            // colspans that add up to four, so the caption/value columns stay aligned.
            html.AppendLine("<table class='list' border='0' cellspacing='0'  align='center' width='1000'>" + Environment.NewLine);

            //append head
            string tableFormat = @"<tr><td  class='head'>{0}</td><td>{1}</td><td class='head'>{2}</td><td>{3}</td></tr>";
            // The description is encoded before the empty check. An empty cell is filled with
            // &nbsp; so it keeps its border and height.
            string DescriptionView = StudioUtils.HtmlEncode(tableMappingSetting.MappingDescription);
            if (string.IsNullOrEmpty(DescriptionView)) DescriptionView = "&nbsp;";
            // First summary row: mapping name and description, each beside its localized caption
            // taken from a label's Text. Every value is HTML-encoded so names containing < or &
            // display literally.
            html.AppendLine(string.Format(tableFormat, StudioUtils.HtmlEncode(this.lblMappingName.Text), StudioUtils.HtmlEncode(tableMappingSetting.MappingName), StudioUtils.HtmlEncode(this.lblDescription.Text), DescriptionView) + Environment.NewLine);

            //append Mapping ID
            string tableFormatID = @"<tr><td  class='head'>{0}</td><td colspan='3'>{1}</td></tr>";
            // The mapping ID spans the three value columns because it has no right-hand partner.
            html.AppendLine(string.Format(tableFormatID, StudioUtils.HtmlEncode(this.lblMappinpID.Text), StudioUtils.HtmlEncode(tableMappingSetting.MappingID)) + Environment.NewLine);

            //empty row
            string EmptyFormat = @"<tr><td colspan='4'>&nbsp;</td></tr>";
            // Spacer row whose &nbsp; keeps it at text height.
            html.AppendLine(EmptyFormat);

            //append head
            string tableFormat2 = @"<tr><td  class='head' colspan='2'>{0}</td><td class='head' colspan='2'>{1}</td></tr>";
            // Column headings for the source half (first two cells) and the target half (last two
            // cells) of the rows that follow.
            html.AppendLine(string.Format(tableFormat2, StudioUtils.HtmlEncode(this.lblSource.Text), StudioUtils.HtmlEncode(this.lblTarget.Text)) + Environment.NewLine);

            //append connection
            string tableFormat3 = @"<tr><td  class='source'>{0}</td><td class=''>{1}</td><td class='target'>{2}</td><td class=''>{3}</td></tr>";
            // Both halves use the Connection caption. The connection names come from the settings
            // found by ID at the start; a connection that was not found shows whatever name the
            // lookup left in the object.
            html.AppendLine(string.Format(tableFormat3, StudioUtils.HtmlEncode(this.lblConnection.Text), StudioUtils.HtmlEncode(conFrom.ConnectionName), StudioUtils.HtmlEncode(this.lblConnection.Text), StudioUtils.HtmlEncode(conTo.ConnectionName)) + Environment.NewLine);

            // By default the source "name" is the table name. For custom SQL it is replaced by the
            // SQL text itself, so the summary shows the query instead of an empty table name.
            string sourceName = tableMappingSetting.TableNameFrom;
            string sourceText = string.Empty;
            // The caption for the source kind follows SelectMode. A mode that matches none of
            // these branches leaves the caption empty while the name cell still shows
            // TableNameFrom.
            if (tableMappingSetting.SelectMode == DataIntegratorCommon.Common.CommonEnums.SelectTableMode.Table) {
                sourceText = this.lblTable.Text;
            } else if (tableMappingSetting.SelectMode == DataIntegratorCommon.Common.CommonEnums.SelectTableMode.CustomeSql) {
                sourceText = this.lblCustomSql.Text;
                sourceName = tableMappingSetting.CustomSqlFrom;
            } else if (tableMappingSetting.SelectMode == DataIntegratorCommon.Common.CommonEnums.SelectTableMode.Excel) {
                sourceText = this.lblExcelFile.Text;
            } else if (tableMappingSetting.SelectMode == DataIntegratorCommon.Common.CommonEnums.SelectTableMode.CSV) {
                sourceText = this.lblCsvFile.Text;
            } else if (tableMappingSetting.SelectMode == DataIntegratorCommon.Common.CommonEnums.SelectTableMode.JSON) {
                sourceText = this.lblJsonFile.Text;
            }
            // The target kind follows the target connection's DbType instead of a mode on the
            // setting. Excel, CSV and JSON targets get file captions, and every other type,
            // databases and SaaS included, is captioned as a table.
            string targetText = string.Empty;
            if (conTo.DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Excel) {
                targetText = this.lblExcelFile.Text;
            } else if (conTo.DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.CSV) {
                targetText = this.lblCsvFile.Text;
            } else if (conTo.DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.JSON) {
                targetText = this.lblJsonFile.Text;

            } else {
                targetText = this.lblTable.Text;
            }
            // The source name and the full unquoted target table name go through HtmlEncodePre,
            // the encoder this method uses for values that may be long or span lines, such as
            // custom SQL.
            html.AppendLine(string.Format(tableFormat3, sourceText, StudioUtils.HtmlEncodePre(sourceName), targetText, StudioUtils.HtmlEncodePre(tableMappingSetting.TableNameToFullNameNoQuote)));

            // Starts as the raw filter text. It is replaced by a readable description only for
            // Table mode, so other modes show TableFilterFrom as stored, with an empty caption
            // beside it.
            string tableFilter = tableMappingSetting.TableFilterFrom;
            string retrievalModeText = string.Empty;
            if (tableMappingSetting.SelectMode == DataIntegratorCommon.Common.CommonEnums.SelectTableMode.Table) {
                retrievalModeText = this.lblRetrievalMode.Text;
                // The culture is compared by exact name. Only "ja-JP" gets the Japanese texts;
                // every other culture, including other Japanese variants, gets the English ones.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP") {
                    // 抽出モードの表示
                    if (tableMappingSetting.TableRetrievalModeFrom == DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode.AllData) {
                        tableFilter = "全件";
                    } else if (tableMappingSetting.TableRetrievalModeFrom == DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode.Filter) {
                        tableFilter = "条件指定:" + tableMappingSetting.TableFilterFrom;
                    } else if (tableMappingSetting.TableRetrievalModeFrom == DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode.Incremental) {
                        // Trace for Incremental with key column UPDATED_AT and 60 overlap seconds
                        // in English: "Incremental", a blank line, "Incremental Column
                        // :UPDATED_AT", then "Overlap (sec) :60". The first line ends in a newline
                        // and each added line starts with one, which produces the blank line.
                        tableFilter = "差分更新" + Environment.NewLine;
                        // The literal key "___ORACLE_SCN___" is a marker rather than a column
                        // name. For that key the column and overlap lines are replaced by one line
                        // saying SCN-based incremental loading is used.
                        if (tableMappingSetting.TableIncrementalKeyFrom != "___ORACLE_SCN___") {
                            tableFilter += (Environment.NewLine) + "差分更新日時カラム :" + tableMappingSetting.TableIncrementalKeyFrom;
                            tableFilter += (Environment.NewLine) + "オーバーラップ時間 (秒) :" + tableMappingSetting.IncrementalOverlapSeconds.ToString();
                        }else {
                            tableFilter += (Environment.NewLine) + "Oracle SCN を使用して差分更新";
                        }
                    }
                } else {
                    // 抽出モードの表示
                    if (tableMappingSetting.TableRetrievalModeFrom == DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode.AllData) {
                        tableFilter = "All Data";
                    } else if (tableMappingSetting.TableRetrievalModeFrom == DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode.Filter) {
                        tableFilter = "Filter:" + tableMappingSetting.TableFilterFrom;
                    } else if (tableMappingSetting.TableRetrievalModeFrom == DataIntegratorCommon.Common.CommonEnums.TableRetrievalMode.Incremental) {
                        tableFilter = "Incremental" + Environment.NewLine;
                        if (tableMappingSetting.TableIncrementalKeyFrom != "___ORACLE_SCN___") {
                            tableFilter += (Environment.NewLine) + "Incremental Column :" + tableMappingSetting.TableIncrementalKeyFrom;
                            tableFilter += (Environment.NewLine) + "Overlap (sec) :" + tableMappingSetting.IncrementalOverlapSeconds.ToString();
                        }else {
                            tableFilter += (Environment.NewLine) + "Use Oracle SCN for incremental load";
                        }
                    }
                }
            }
            // Retrieval mode on the source side and update mode on the target side. The update
            // mode is shown as its enum member name through ToString, so it is not localized.
            html.AppendLine(string.Format(tableFormat3, StudioUtils.HtmlEncode(retrievalModeText), StudioUtils.HtmlEncodePre(tableFilter), StudioUtils.HtmlEncode(this.lblDataUpdateMode.Text), StudioUtils.HtmlEncodePre(tableMappingSetting.UpdateMode.ToString())));

            //empty row
            html.AppendLine(EmptyFormat);

            string tableFormat4 = @"<tr><td colspan='2' class='source'>{0}</td><td  colspan='2' class='target'>{1}</td></tr>";
            // Column heading row: each half's caption is "Source" or "Target" plus the Column
            // label, joined by a space.
            html.AppendLine(string.Format(tableFormat2, StudioUtils.HtmlEncode(this.lblSource.Text + " " + this.lblColumn.Text), StudioUtils.HtmlEncode(this.lblTarget.Text + " " + this.lblColumn.Text)));
            //append mapping
            for (int i = 0; i < tableMappingSetting.ColumnMappings.Count; i++) {
                // One row per column mapping, in list order, source name left and target name
                // right. An empty ColumnMappings list leaves only the heading row.
                html.AppendLine(string.Format(tableFormat4, StudioUtils.HtmlEncode(tableMappingSetting.ColumnMappings[i].ColumnNameFrom), StudioUtils.HtmlEncode(tableMappingSetting.ColumnMappings[i].ColumnNameTo)));
            }
            //empty row
            html.AppendLine(EmptyFormat);

            //append Mapping Detail
            html.AppendLine(@"<tr><td colspan = '4' class='head'>" + StudioUtils.HtmlEncode(this.lblDetail.Text) + @"<a name='flowchart'></a></td></tr>");
            // The summary table ends with the "Detail" heading row, which holds the "flowchart"
            // anchor that every back-to-top link points to.
            html.AppendLine("</table>" + Environment.NewLine);

            // The step counts below size the flowchart grid. Each counted step later takes two
            // grid columns, a process cell plus a connector.
            int sourceFlowRow;
            int targetFlowRow;
            int totalFlowRow;
            int loadXUp;
            int loadIndexX2;
            // A file source always counts 3. The database branch also starts at 3 and adds one
            // step each for a source preprocessor, a postprocessor and a no-data handler. Those
            // three settings are counted only for database sources, although row one draws them
            // whenever they are set.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeFile(conFrom.DbType)) {
                sourceFlowRow = 3;
            } else {
                sourceFlowRow = 3;
                if (tableMappingSetting.HavePreprocessorSource) {
                    sourceFlowRow++;
                }
                if (tableMappingSetting.HavePostprocessorSource) {
                    sourceFlowRow++;
                }
                if (tableMappingSetting.HaveProcessorOnNoData) {
                    sourceFlowRow++;
                }
            }
            // A file target counts 1 (just the export). A database or SaaS target starts at 2 and
            // adds one each for preprocessor, delete-before-update, postprocessor, dropping the
            // staging table (when it is not kept) and the success/failure pair, which shares a
            // single count.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeFile(conTo.DbType)) {
                targetFlowRow = 1;
            } else {
                targetFlowRow = 2;
                if (tableMappingSetting.HavePreprocessorTarget) {
                    targetFlowRow++;
                }
                if (tableMappingSetting.DeleteTargetDataBeforeUpdate) {
                    targetFlowRow++;
                }
                if (tableMappingSetting.HavePostprocessorTarget) {
                    targetFlowRow++;
                }
                if (!tableMappingSetting.KeepStagingTable) {
                    targetFlowRow++;
                }
                if (tableMappingSetting.HaveProcessorOnSuccess || tableMappingSetting.HaveProcessorOnFailure) {
                    targetFlowRow++;
                }
            }
            // The wider side decides the width. A preprocessor moves Extract, where the load row
            // can start, two columns right; below the threshold one more step is added so the
            // target row still fits after that shift.
            totalFlowRow = Math.Max(sourceFlowRow, targetFlowRow);
            if (totalFlowRow < minimum_flow_row && tableMappingSetting.HavePreprocessorSource) {
                totalFlowRow++;
            }
            // Converts steps to grid columns: two per step plus one. Trace: a database source with
            // only a preprocessor counts 4; a database target with only staging drop counts 3; the
            // maximum 4 is below 7 with a preprocessor, so it becomes 5, giving 11 columns,
            // indices 0 to 10.
            totalFlowRow = (totalFlowRow * 2) + 1;
            int i2;

            // flow chart
            // render table
            int flowTargetRow = 0;
            // The flowchart is one table in which every row has totalFlowRow cells. The loops
            // below pad each row to that count so the cells of one column line up across rows.
            html.AppendLine("<table class='flow' border='0' cellspacing='0'  align='center'> ");
            html.AppendLine("<tr>");
            // Sizing row: column 0 and even indices get the process width, odd indices the
            // connector width. This fixes the column widths before any shape is drawn.
            html.AppendLine($"<td class='processwidth lineheight'></td>");
            for (i2 = 1; i2 < totalFlowRow; i2++) {
                if (i2 % 2 == 0) {
                    html.AppendLine($"<td class='processwidth'></td>");
                }else{
                    html.AppendLine($"<td class='linewidth'></td>");
                }
            }
            html.AppendLine("</tr>");

            // render db names
            html.AppendLine("<tr>");
            // The "Source" caption is placed at column 2, the first process column after the Start
            // cell and its connector.
            for (i2 = 0; i2 < totalFlowRow; i2++) {
                if (i2 == 2) {
                    html.AppendLine(@"<td class='sourcetext'>" + StudioUtils.HtmlEncode(this.lblSource.Text) + "</td>");
                } else {
                    html.AppendLine($"<td class='linewidth'></td>");
                }
            }
            html.AppendLine("</tr>");

            // row 1
            string linkCellTemplate = @"<td class='{0}'><a href='#{1}'>{2}</a></td>";
            // From here flowTargetRow holds the column index of the last cell emitted in the row.
            // The code uses it to record where Extract, the decision and the End cell land.
            flowTargetRow = 0;
            html.AppendLine("<tr>");
            // Column 0 is always the Start cell.
            html.AppendLine($"<td class='startendleft processheight'>Start</td>");
            flowTargetRow = flowTargetRow++;
            if (tableMappingSetting.HavePreprocessorSource) {
                html.AppendLine("<td class='hline'></td>");
                html.AppendLine(string.Format(linkCellTemplate, "process", lblSourcePreDetail.Name, StudioUtils.HtmlEncode(this.lblSourcePreDetail.Text)));
                flowTargetRow += 2;
            }
            html.AppendLine("<td class='hline'></td>");
            // Extract sits at column 2, or at column 4 when a source preprocessor comes before it.
            // Each link cell points to the anchor with the same label Name in the detail table.
            html.AppendLine(string.Format(linkCellTemplate, "process", lblExtract.Name, StudioUtils.HtmlEncode(this.lblExtract.Text)));
            flowTargetRow += 2;
            // The Extract column is remembered as the default column from which the "Yes" route
            // drops to the load row.
            loadXUp = flowTargetRow;
            if (tableMappingSetting.HavePostprocessorSource) {
                html.AppendLine("<td class='hline'></td>");
                html.AppendLine(string.Format(linkCellTemplate, "process", lblSourcePostDetail.Name, StudioUtils.HtmlEncode(this.lblSourcePostDetail.Text)));
                flowTargetRow += 2;
            }
            html.AppendLine("<td class='hline'></td>");
            // The decision is followed by a connector labelled "No". The no-data path runs right
            // from here, through the optional no-data handler, to End.
            html.AppendLine($"<td class='judge'>Has Data?</td>");
            html.AppendLine("<td class='hline'>No<br /><br /></td>");
            // Records the decision's column, two past the last source step (connector, then
            // decision). Trace with a preprocessor and nothing else: Start 0, connector 1, pre 2,
            // connector 3, Extract 4, connector 5, decision 6, "No" connector 7, End 8.
            loadIndexX2 = flowTargetRow + 2;
            flowTargetRow += 3;
            if (tableMappingSetting.HaveProcessorOnNoData) {
                html.AppendLine(string.Format(linkCellTemplate, "processbrown", lblOnNoData.Name, StudioUtils.HtmlEncode(this.lblOnNoData.Text)));
                html.AppendLine($"<td class='hline'></td>");
                flowTargetRow += 2;
            }
            // End closes row one. The padding loop below fills the remaining columns up to
            // totalFlowRow, in the trace above columns 9 and 10.
            html.AppendLine($"<td class='startendright'>End</td>");
            flowTargetRow++;

            // Both branches emit the same empty cell, so padding does not depend on column parity.
            for (i2 = flowTargetRow + 1; i2 < totalFlowRow; i2++) {
                if (i2 % 2 == 0) {
                    html.AppendLine("<td></td>");
                } else {
                    html.AppendLine("<td></td>");
                }
            }
            html.AppendLine("");
            html.AppendLine("");
            html.AppendLine("</tr>");

            // Picks the column where the load row starts. Seven or more target steps start it at
            // column 2, under the Target caption, for room. File targets and SaaS targets without
            // result-file or ID-sync steps start directly under the decision. All other cases keep
            // the Extract column.
            if (targetFlowRow >= 7) {
                loadXUp = 2;
            } else if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeFile(conTo.DbType)) {
                loadXUp = loadIndexX2;
            } else if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeSaaS(conTo.DbType) && !(tableMappingSetting.SaveSaaSResultFile) && !(tableMappingSetting.IsSalesforceIdSyncEnabled)) {
                loadXUp = loadIndexX2;
            }

            // row 2
            html.AppendLine("<tr>");
            // Row two draws the "Yes" route from the decision down to the load row.
            html.AppendLine("<td class='processheight'></td>");
            for (i2 = 1; i2 < totalFlowRow; i2++) {
                // When the load row starts under the decision, a single vertical connector
                // labelled "Yes" is drawn. Otherwise a corner at the load column, horizontal
                // connectors in between and a corner at the decision carrying "Yes" form the
                // route. Trace: load column 4, decision 6 give a corner at 4, a connector at 5 and
                // the labelled corner at 6.
                if (i2 == loadXUp && loadXUp == loadIndexX2) {
                    html.AppendLine("<td class='vline' style='text-align: right;vertical-align:top;padding-right: 20px;'>Yes</td>");
                } else if (i2 == loadXUp) {
                    html.AppendLine("<td class='lineleftdown'></td>");
                } else if (i2 > loadXUp && i2 < loadIndexX2) {
                    html.AppendLine($"<td class='hline'></td>");
                } else if (i2 == loadIndexX2) {
                    html.AppendLine("<td class='linerightup' style='text-align: right;vertical-align:top;padding-right: 20px;'>Yes</td>");
                } else {
                    html.AppendLine("<td></td>");
                }
            }
            html.AppendLine("</tr>");


            // render db names
            html.AppendLine("<tr>");
            // Row with the "Target" caption at column 2. The vertical connector continues at the
            // load column, and both classes are combined when that column is also 2.
            for (i2 = 0; i2 < totalFlowRow; i2++) {
                string dbText = string.Empty;
                string classText = string.Empty;
                if (i2 == 2) {
                    dbText = StudioUtils.HtmlEncode(this.lblTarget.Text);
                    classText += " targettext";
                }

                // classText collects space-separated classes and is trimmed, so a cell with
                // neither class gets an empty class attribute.
                if (i2 == loadXUp) {
                    classText += " vline";
                }
                html.AppendLine($"<td class='{classText.Trim()}'>{dbText}</td>");
            }
            html.AppendLine("</tr>");


            // row 3
            flowTargetRow = 0;
            // Row three holds the target steps, starting at the load column chosen above.
            html.AppendLine("<tr>");
            html.AppendLine("<td class='processheight'></td>");
            // Emits the blank cells before the load column. Counting them leaves flowTargetRow at
            // loadXUp minus 1, so the first step cell brings it to the step's own column.
            for (i2 = 1; i2 < loadXUp; i2++) {
                html.AppendLine("<td></td>");
                flowTargetRow++;
            }
            // The first target step depends on the target type: export for files, a record update
            // for SaaS, or create-and-load into the staging table followed by a connector for
            // other targets.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeFile(conTo.DbType)) {
                html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblFileExport.Name, StudioUtils.HtmlEncode(this.lblFileExport.Text)));
                flowTargetRow++;
            } else if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeSaaS(conTo.DbType)) {
                html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblSalesforceDataUpdate.Name, StudioUtils.HtmlEncode(this.lblSalesforceDataUpdate.Text)));
                flowTargetRow++;
            } else {
                html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblCreatelandLoadIntoStagingTable.Name, StudioUtils.HtmlEncode(this.lblCreatelandLoadIntoStagingTable.Text)));
                html.AppendLine("<td class='hline'></td>");
                flowTargetRow += 2;
            }
            // SaaS targets may add a result-file step and an ID-sync step, each placed after a
            // connector. This matches the SaaS condition that moved the load column.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeSaaS(conTo.DbType)) {
                if (tableMappingSetting.SaveSaaSResultFile) {
                    html.AppendLine("<td class='hline linewidth'></td>");
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblSaveResultFile.Name, StudioUtils.HtmlEncode(this.lblSaveResultFile.Text)));
                    flowTargetRow += 2;
                }
                if (tableMappingSetting.IsSalesforceIdSyncEnabled) {
                    html.AppendLine("<td class='hline linewidth'></td>");
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblSyncSalesforceID.Name, StudioUtils.HtmlEncode(this.lblSyncSalesforceID.Text)));
                    flowTargetRow += 2;
                }
            }
            // Relational targets continue with the optional preprocessor, the optional delete and
            // the mandatory data update, then the optional postprocessor and staging drop. Trace
            // from load column 2 with everything enabled: create 2, pre 4, delete 6, update 8,
            // post 10, drop 12.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeRDB(conTo.DbType)) {
                if (tableMappingSetting.HavePreprocessorTarget) {
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblTargetPreDetail.Name, StudioUtils.HtmlEncode(this.lblTargetPreDetail.Text)));
                    html.AppendLine("<td class='hline linewidth'></td>");
                    flowTargetRow += 2;
                }
                if (tableMappingSetting.DeleteTargetDataBeforeUpdate) {
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblDataDelete.Name, StudioUtils.HtmlEncode(this.lblDataDelete.Text)));
                    html.AppendLine("<td class='hline linewidth'></td>");
                    flowTargetRow += 2;
                }

                if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeRDB(conTo.DbType)) {
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblDataUpdate.Name, StudioUtils.HtmlEncode(this.lblDataUpdate.Text)));
                    flowTargetRow ++;
                }
                if (tableMappingSetting.HavePostprocessorTarget) {
                    html.AppendLine("<td class='hline'></td>");
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblTargetPostDetail.Name, StudioUtils.HtmlEncode(this.lblTargetPostDetail.Text)));
                    flowTargetRow += 2;
                }
                if (!tableMappingSetting.KeepStagingTable) {
                    html.AppendLine("<td class='hline'></td>");
                    html.AppendLine(string.Format(linkCellTemplate, "processgreen", lblDropStaging.Name, StudioUtils.HtmlEncode(this.lblDropStaging.Text)));
                    flowTargetRow += 2;
                }
            }
            // The last target step's column becomes the anchor for the outcome rows below. The End
            // cell and the success/failure decision sit in that column, and the branches sit two
            // columns either side of it.
            loadIndexX2 = flowTargetRow;
            for (i2 = flowTargetRow + 1; i2 < totalFlowRow; i2++) {
                html.AppendLine("<td></td>");
            }
            html.AppendLine("</tr>");

            // 先行バーティカル線
            if (tableMappingSetting.HaveProcessorOnFailure || tableMappingSetting.HaveProcessorOnSuccess) {
                // Drawn only when a success or failure handler exists: a vertical connector under
                // the last target step, leading to the outcome decision.
                html.AppendLine("<tr>");
                html.AppendLine("<td class='processheight'></td>");
                for (i2 = 1; i2 < totalFlowRow; i2++) {
                    if (i2 == loadIndexX2) {
                        html.AppendLine("<td class='vline'></td>");
                    } else {
                        html.AppendLine("<td></td>");
                    }
                }
                html.AppendLine("</tr>");
            }

            // 先行on Success on Failure以下
            if (tableMappingSetting.HaveProcessorOnFailure || tableMappingSetting.HaveProcessorOnSuccess) {
                html.AppendLine("<tr>");
                html.AppendLine("<td class='processheight'></td>");
                for (i2 = 1; i2 < totalFlowRow; i2++) {
                    // Decision at the anchor column, with connectors one column either side.
                    // Corner cells two columns left ("On Success") and right ("On Failure") turn
                    // the branches downwards.
                    if (i2 == loadIndexX2 - 2) {
                        html.AppendLine("<td class='lineleftdown'>On Success<br /><br /></td>");
                    } else if (i2 == loadIndexX2 - 1 || i2 == loadIndexX2 + 1) {
                        html.AppendLine($"<td class='hline'></td>");
                    } else if (i2 == loadIndexX2) {
                        html.AppendLine("<td class='judge'></td>");
                    } else if (i2 == loadIndexX2 + 2) {
                        html.AppendLine("<td class='linerightdown'>On Failure<br /><br /></td>");
                    } else {
                        html.AppendLine("<td></td>");
                    }
                }
                html.AppendLine("</tr>");
            }

            if (tableMappingSetting.HaveProcessorOnFailure || tableMappingSetting.HaveProcessorOnSuccess) {
                html.AppendLine("<tr>");
                html.AppendLine("<td class='processheight'></td>");
                // The handler row puts each handler under its corner. A branch without a handler
                // gets a plain vertical connector, so both branches still reach the End row.
                for (i2 = 1; i2 < totalFlowRow; i2++) {
                    if (i2 == loadIndexX2 - 2) {
                        if (tableMappingSetting.HaveProcessorOnSuccess) {
                            html.AppendLine(string.Format(linkCellTemplate, "processbrown", lblOnSuccess.Name, StudioUtils.HtmlEncode(this.lblOnSuccess.Text)));
                        } else {
                            html.AppendLine("<td class='vline'></td>");
                        }
                    } else if (i2 == loadIndexX2 + 2) {
                        if (tableMappingSetting.HaveProcessorOnFailure) {
                            html.AppendLine(string.Format(linkCellTemplate, "processbrown", lblOnFailure.Name, StudioUtils.HtmlEncode(this.lblOnFailure.Text)));
                        } else {
                            html.AppendLine("<td class='vline'></td>");
                        }
                    } else {
                        html.AppendLine("<td></td>");
                    }
                }
                html.AppendLine("</tr>");
            }


            // 後ろ行
            html.AppendLine("<tr>" + Environment.NewLine);
            html.AppendLine("<td class='processheight'></td>");
            // The final row closes the chart. With handlers, corners and connectors bring both
            // branches back to an End cell in the anchor column. Without them, End sits directly
            // below the last target step.
            for (i2 = 1; i2 < totalFlowRow; i2++) {
                if (tableMappingSetting.HaveProcessorOnFailure || tableMappingSetting.HaveProcessorOnSuccess) {
                    if (i2 == loadIndexX2 - 2) {
                        html.AppendLine("<td class='lineleftup'><br /><br /></td>");
                    } else if (i2 == loadIndexX2 - 1 || i2 == loadIndexX2 + 1) {
                        html.AppendLine($"<td class='hline'></td>");
                    } else if (i2 == loadIndexX2) {
                        html.AppendLine("<td class='startenddown2'>End</td>");
                    } else if (i2 == loadIndexX2 + 2) {
                        html.AppendLine("<td class='linerightup'><br /><br /></td>");
                    } else {
                        html.AppendLine("<td></td>");
                    }
                } else if (i2 == loadIndexX2) {
                    if (tableMappingSetting.HaveProcessorOnFailure || tableMappingSetting.HaveProcessorOnSuccess) {
                        html.AppendLine("<td class='startenddown2'>End</td>");
                    } else {
                        // Without handlers the End image that is not centred is used, matching the
                        // cell directly above it.
                        html.AppendLine("<td class='startenddown'>End</td>");
                    }
                } else {
                    html.AppendLine("<td></td>");
                }
            }
            html.AppendLine("</tr>" + Environment.NewLine);
            html.AppendLine("</table>" + Environment.NewLine);

            // render detail
            html.AppendLine("<table class='flow' border='0' cellspacing='0' align='center' >" + Environment.NewLine);

            // PreProcessor
            int totalNodeSquence = 0;
            // Detail rows follow the flowchart's order. totalNodeSquence counts the rows written
            // so far and only sets the alternating row class; the anchors come from label Names.
            if (tableMappingSetting.HavePreprocessorSource) {
                html.AppendLine(this.GetFlowDetail("process", lblSourcePreDetail.Name, StudioUtils.HtmlEncode(this.lblSourcePreDetail.Text), tableMappingSetting.PreprocessorSourceSqlDetail, totalNodeSquence));
                html.AppendLine(GetTopButtonRow());
                totalNodeSquence++;
            }

            // Extract
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeFile(conFrom.DbType)) {
                // For a file source the detail shows the source file name. For a database source
                // it shows the SELECT statement generated for the source DbType.
                html.AppendLine(GetFlowDetail("process", lblExtract.Name, StudioUtils.HtmlEncode(this.lblExtract.Text), tableMappingSetting.TableNameFrom, totalNodeSquence));
            } else {
                html.AppendLine(GetFlowDetail("process", lblExtract.Name, StudioUtils.HtmlEncode(this.lblExtract.Text), tableMappingSetting.GetCopySelectSqlFrom(conFrom.DbType), totalNodeSquence));
            }
            html.AppendLine(GetTopButtonRow());
            totalNodeSquence++;

            // PostProcessor
            if (tableMappingSetting.HavePostprocessorSource) {
                html.AppendLine(GetFlowDetail("process", lblSourcePostDetail.Name, StudioUtils.HtmlEncode(this.lblSourcePostDetail.Text), tableMappingSetting.PostprocessorSourceSqlDetail, totalNodeSquence));
                html.AppendLine(GetTopButtonRow());
                totalNodeSquence++;
            }

            // Load
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeRDB(conTo.DbType)) {
                // Encoding is switched off because the detail is a nested HTML table built by
                // GetCreateAndLoadIntoStagingTableDetail, which encodes its own values.
                html.AppendLine(GetFlowDetail("processgreen", lblCreatelandLoadIntoStagingTable.Name, StudioUtils.HtmlEncode(this.lblCreatelandLoadIntoStagingTable.Text), GetCreateAndLoadIntoStagingTableDetail(tableMappingSetting, conTo), totalNodeSquence, false));
                html.AppendLine(GetTopButtonRow());
                totalNodeSquence++;
                if (tableMappingSetting.HavePreprocessorTarget) {
                    html.AppendLine(GetFlowDetail("processgreen", lblTargetPreDetail.Name, StudioUtils.HtmlEncode(this.lblTargetPreDetail.Text), tableMappingSetting.PreprocessorTargetSqlDetail, totalNodeSquence));
                    html.AppendLine(GetTopButtonRow());
                    totalNodeSquence++;
                }
                if (tableMappingSetting.DeleteTargetDataBeforeUpdate) {
                    // The delete statement is generated for the fully qualified target table name
                    // and the target's database type and product name.
                    html.AppendLine(GetFlowDetail("processgreen", lblDataDelete.Name, StudioUtils.HtmlEncode(this.lblDataDelete.Text), tableMappingSetting.GetDeleteTableSql(tableMappingSetting.TableNameToFullName(conTo.DbType), conTo.DbType, conTo.DbProductName), totalNodeSquence));
                    html.AppendLine(GetTopButtonRow());
                }
            }

            // The data update detail depends on the target: a file target shows its file name, a
            // SaaS target a fixed description and a database target SQL chosen by UpdateMode.
            string dataUpdateDetail = "";
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeFile(conTo.DbType)) {
                dataUpdateDetail = tableMappingSetting.TableNameTo;
                html.AppendLine(GetFlowDetail("processgreen", lblFileExport.Name, StudioUtils.HtmlEncode(this.lblFileExport.Text), dataUpdateDetail, totalNodeSquence));
            } else if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeSaaS(conTo.DbType)) {
                html.AppendLine(GetFlowDetail("processgreen", lblSalesforceDataUpdate.Name, StudioUtils.HtmlEncode(this.lblSalesforceDataUpdate.Text), GetSaaSUpdateDescription(), totalNodeSquence, false));
            } else {
                // Merge and Append produce SQL generated for the target database. Custom shows the
                // SQL stored on the setting. Any other mode leaves the detail empty.
                if (tableMappingSetting.UpdateMode == DataIntegratorCommon.Common.CommonEnums.DataUpdateMode.Merge) {
                    dataUpdateDetail = tableMappingSetting.GetCopyMergeSql(conTo.DbType, conTo.DbProductName);
                } else if (tableMappingSetting.UpdateMode == DataIntegratorCommon.Common.CommonEnums.DataUpdateMode.Append) {
                    dataUpdateDetail = tableMappingSetting.GetAppendSql(conTo.DbType, conTo.DbProductName);
                } else if (tableMappingSetting.UpdateMode == DataIntegratorCommon.Common.CommonEnums.DataUpdateMode.Custom) {
                    dataUpdateDetail = tableMappingSetting.CustomDataUpdateSqlDetail;
                }
                html.AppendLine(GetFlowDetail("processgreen", lblDataUpdate.Name, StudioUtils.HtmlEncode(this.lblDataUpdate.Text), dataUpdateDetail, totalNodeSquence));
            }
            html.AppendLine(GetTopButtonRow());
            totalNodeSquence++;

            // Optional follow-up rows mirror row three of the flowchart: result file and ID sync
            // for SaaS, postprocessor and staging drop for relational targets.
            if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeSaaS(conTo.DbType)) {
                if (tableMappingSetting.SaveSaaSResultFile) {
                    html.AppendLine(GetFlowDetail("processgreen", lblSaveResultFile.Name,
                        StudioUtils.HtmlEncode(this.lblSaveResultFile.Text),
                        GeSaaSResultFile(tableMappingSetting),
                        totalNodeSquence, false));
                    html.AppendLine(GetTopButtonRow());
                    totalNodeSquence++;
                }
                if (tableMappingSetting.IsSalesforceIdSyncEnabled) {
                    html.AppendLine(GetFlowDetail("processgreen", lblSyncSalesforceID.Name,
                        StudioUtils.HtmlEncode(this.lblSyncSalesforceID.Text),
                        GeeSalesforceIdSyncSetting(tableMappingSetting),
                        totalNodeSquence, false));
                    html.AppendLine(GetTopButtonRow());
                    totalNodeSquence++;
                }
            } else if (DataIntegratorCommon.Utils.DataIntegratorUtils.IsDatabaseTypeRDB(conTo.DbType)) {
                if (tableMappingSetting.HavePostprocessorTarget) {
                    html.AppendLine(GetFlowDetail("processgreen", lblTargetPostDetail.Name, StudioUtils.HtmlEncode(this.lblTargetPostDetail.Text), tableMappingSetting.PostprocessorTargetSqlDetail, totalNodeSquence));
                    html.AppendLine(GetTopButtonRow());
                    totalNodeSquence++;
                }
                if (!tableMappingSetting.KeepStagingTable) {
                    html.AppendLine(GetFlowDetail("processgreen", lblDropStaging.Name, StudioUtils.HtmlEncode(this.lblDropStaging.Text), tableMappingSetting.GetDropTempTableSql(conTo.DbType, conTo.DbProductName), totalNodeSquence));
                    html.AppendLine(GetTopButtonRow());
                    totalNodeSquence++;
                }
            }

            // Handler rows for success, failure and no data are written in that order after all
            // load steps. Each is built by GetFinishTreatmentDetail as pre-encoded HTML.
            if ((tableMappingSetting.HaveProcessorOnSuccess)) {
                html.AppendLine(GetFlowDetail("processbrown", lblOnSuccess.Name, StudioUtils.HtmlEncode(this.lblOnSuccess.Text), GetFinishTreatmentDetail(tableMappingSetting.ProcessorOnSuccess, tableMappingSetting), totalNodeSquence, false));
                html.AppendLine(GetTopButtonRow());
                totalNodeSquence++;
            }
            if ((tableMappingSetting.HaveProcessorOnFailure)) {
                html.AppendLine(GetFlowDetail("processbrown", lblOnFailure.Name, StudioUtils.HtmlEncode(this.lblOnFailure.Text), GetFinishTreatmentDetail(tableMappingSetting.ProcessorOnFailure, tableMappingSetting), totalNodeSquence, false));
                html.AppendLine(GetTopButtonRow());
                totalNodeSquence++;
            }
            if (tableMappingSetting.HaveProcessorOnNoData) {
                html.AppendLine(GetFlowDetail("processbrown", lblOnNoData.Name, StudioUtils.HtmlEncode(this.lblOnNoData.Text), GetFinishTreatmentDetail(tableMappingSetting.ProcessorOnNoData, tableMappingSetting), totalNodeSquence, false));
                html.AppendLine(GetTopButtonRow());
                totalNodeSquence++;
            }

            html.AppendLine("</table>");
            html.AppendLine("</body>");
            html.AppendLine("</html>");

            // The returned string is a complete document, ready to be passed to the browser.
            return html.ToString();
        }

        /// <summary>
        /// The returned text contains a &lt;br /&gt; tag, so callers must pass it to GetFlowDetail
        /// with encoding off for the line break to render.
        /// </summary>
        private string GetSaaSUpdateDescription() {
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP") {
                return "ソースデータを元にSalesforce レコードを Upsert<br />（存在すれば更新／なければ新規作成）";
            }
            return "Upsert Salesforce records based on source data <br />(update if exists / insert if not)";
        }

        /// <summary>
        /// Builds the HTML lines describing how the SaaS result file is saved. Values are
        /// concatenated with &lt;br /&gt; tags, so the caller turns encoding off.
        /// </summary>
        private string GeSaaSResultFile(DataIntegratorCommon.Setting.TableMappingSetting tableMappingSetting) {
            StringBuilder html = new StringBuilder();
            // Returns an empty string when saving is disabled, even though the caller already
            // checks the same flag.
            if (!tableMappingSetting.SaveSaaSResultFile) {
                return string.Empty;
            }
            // The result-file settings are read from the setting's SalesforceTarget.
            DataIntegratorCommon.Setting.ResultFileSetting rfs = tableMappingSetting.SalesforceTarget.ResultFileSaveSetting;
            string outFolder = "";
            // The folder is either the system log root for SaaS result logs, taken from the
            // studio's system settings, or the folder configured on the result-file setting.
            if ((rfs.OutputFolderIsUseSystemDir)) {
                outFolder = DataIntegratorCommon.Utils.DataIntegratorUtils.GetLogRootPath(StudioUtils.SystemSettings, DataIntegratorCommon.Common.CommonEnums.GardetraLogType.SalesforceResult);
            } else {
                outFolder = rfs.OutputFolder;
            }
            // SaveAll gets the "all results" wording; every other mode is described as saving only
            // failed rows.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP") {
                if ((rfs.Mode == DataIntegratorCommon.Setting.ResultFileSetting.ResultFilegSaveMode.SaveAll)) {
                    html.Append("全ての結果を保存<br />");
                } else {
                    html.Append("エラーの結果だけを保存<br />");
                }
                html.Append("保存フォルダー：" + outFolder + "<br />");
                html.Append("ファイル名：" + rfs.ResultsFileNamePattern + "<br />");
            } else {
                if ((rfs.Mode == DataIntegratorCommon.Setting.ResultFileSetting.ResultFilegSaveMode.SaveAll)) {
                    html.Append("Save all results.<br />");
                } else {
                    html.Append("Save only when there are failed rows.<br />");
                }
                html.Append("Output folder：" + outFolder + "<br />");
                html.Append("File name：" + rfs.ResultsFileNamePattern + "<br />");
            }
            return html.ToString();
        }

        /// <summary>
        /// Describes the ID sync step: target table, ID column and key columns, one per line. Like
        /// the result-file text it contains &lt;br /&gt; markup and is passed with encoding off.
        /// </summary>
        private string GeeSalesforceIdSyncSetting(DataIntegratorCommon.Setting.TableMappingSetting tableMappingSetting) {
            StringBuilder html = new StringBuilder();
            if (!tableMappingSetting.IsSalesforceIdSyncEnabled) {
                return string.Empty;
            }
            // The null-conditional access treats a missing SaaS target like a missing sync
            // setting, and both give an empty string, as does a sync setting with Enable false.
            DataIntegratorCommon.Setting.SalesforceIdSyncSetting sis = tableMappingSetting.SalesforceTarget?.SalesforceIdSync;
            if (sis == null || !sis.Enable) {
                return string.Empty;
            }
            // The schema prefix is added only when one is set. Trace: schema "dbo" and table
            // "Account" give "dbo.Account"; an empty schema gives "Account".
            string tgtTable = string.IsNullOrEmpty(sis.TargetSchemaName) ? sis.TargetTableName : $"{sis.TargetSchemaName}.{sis.TargetTableName}";
            // A null KeyColumns list is treated as empty. Only the column names are kept, in list
            // order.
            List<string> keyNames = (sis.KeyColumns ?? new List<DataIntegratorStudio.Common.TableColumnInfo>()).Select(c => c.ColumnName).ToList();

            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ja-JP") {
                html.Append("対象テーブル：" + tgtTable + "<br />");
                html.Append("Salesforce ID カラム名：" + sis.SalesforceIdColumnName + "<br />");
                html.Append("キーカラム：<br />");
            } else {
                html.Append("Target table: " + tgtTable + "<br />");
                html.Append("Salesforce ID column: " + sis.SalesforceIdColumnName + "<br />");
                html.Append("Key columns:<br />");
            }
            // Each key is indented with two non-breaking spaces and a dash. With no keys, "(not
            // set)" is written; this text is English in both cultures.
            if (keyNames.Count > 0) {
                foreach (string k in keyNames) {
                    html.Append("&nbsp;&nbsp;- " + k + "<br />");
                }
            } else {
                html.Append("&nbsp;&nbsp;(not set)<br />");
            }
            return html.ToString();
        }

        /// <summary>
        /// Load詳細を取得する。
        /// </summary>
        /// <param name="tableMappingSetting">マッピング設定</param>
        /// <param name="connTo">To:接続先</param>
        /// <returns>Load詳細</returns>
        private string GetCreateAndLoadIntoStagingTableDetail(DataIntegratorCommon.Setting.TableMappingSetting tableMappingSetting, DataIntegratorCommon.Setting.ConnectionTaskSetting connTo) {
            // Builds a two-column nested table for the create-and-load step. The top row pairs the
            // CREATE statement with the TRUNCATE statement, followed by optional pre-load SQL and
            // a closing caption.
            DataIntegratorCommon.Common.CommonEnums.DatabaseType DbType = connTo.DbType;

            StringBuilder html = new StringBuilder();

            html.AppendLine("<table width='800'>");
            html.AppendLine("<tr><td class='flowdetail head'>");
            html.AppendLine(StudioUtils.HtmlEncode(lblCreateStagingTable.Text));
            html.AppendLine("</td>");
            html.AppendLine("<td class='flowdetail head'>");
            html.AppendLine(StudioUtils.HtmlEncode(lblTruncateStagingTable.Text));
            html.AppendLine("</td></tr>");

            // Oracle targets get an extra explanatory caption before the CREATE statement. The
            // statement itself is generated from the target database type and product name in both
            // cases.
            html.AppendLine("<tr><td class='flowdetail'>");
            if (DbType == DataIntegratorCommon.Common.CommonEnums.DatabaseType.Oracle) {
                html.AppendLine(StudioUtils.HtmlEncode(lblCreateStagingTableComment.Text));
                html.AppendLine(StudioUtils.HtmlEncodePre(tableMappingSetting.GetCreateStagingTableSql(DbType, connTo.DbProductName)));
            } else {
                html.AppendLine(StudioUtils.HtmlEncodePre(tableMappingSetting.GetCreateStagingTableSql(DbType, connTo.DbProductName)));
            }
            html.AppendLine("</td>");
            html.AppendLine("<td class='flowdetail'>");

            // The truncate statement appears only when existing staging data is not kept before
            // loading. Otherwise the cell stays empty but is still emitted, so the row keeps two
            // columns.
            if (!tableMappingSetting.KeepStagingTableDataBeforeLoadingData) {
                html.AppendLine(StudioUtils.HtmlEncodePre(tableMappingSetting.GeTruncateTableSql(tableMappingSetting.StagingTableNameFullName(DbType, connTo.DbProductName))));
            }
            html.AppendLine("</td></tr>");

            // SQL that runs before loading gets its own full-width caption and content rows, and
            // only when such a processor is configured.
            if (tableMappingSetting.HaveSqlExecutionProcessorBeforeLoadingData) {
                html.AppendLine("<tr><td colspan='2' class='flowdetail head'>");
                html.AppendLine(StudioUtils.HtmlEncode(lblExeSqlBeforeLoadIntoStagingTable.Text));
                html.AppendLine("</td></tr>");
                html.AppendLine("<tr><td colspan='2' class='flowdetail'>");
                html.AppendLine(StudioUtils.HtmlEncodePre(tableMappingSetting.ProcessorSqlDetailBeforeLoadingData));
                html.AppendLine("</td></tr>");
            }

            // The final caption has no content row beneath it; it names the load into the staging
            // table as the last part of this step.
            html.AppendLine("<tr><td colspan='2' class='flowdetail head'>");
            html.AppendLine(StudioUtils.HtmlEncode(lblLoadIntoStagingTable.Text));
            html.AppendLine("</td></tr>");

            html.AppendLine("</table>");
            return html.ToString();
        }

        /// <summary>
        /// FinishTreatmentの内容を取得する。
        /// </summary>
        /// <param name="CustomProcessor">カスタムプロセッサー</param>
        /// <returns></returns>
        private string GetFinishTreatmentDetail(DataIntegratorCommon.Setting.TableMappingCustomProcessor CustomProcessor, DataIntegratorCommon.Setting.TableMappingSetting tableMappingSetting) {
            // Builds the nested table for one finish handler from up to three independent
            // sections: SQL execution, file operations and mail sending. A handler with none of
            // them yields an empty table.
            StringBuilder html = new StringBuilder();
            html.AppendLine("<table width='800'>");

            // The SQL section looks up its own connection by the handler's ConnectionID, which can
            // differ from the mapping's source and target connections.
            if (CustomProcessor.HaveSqlExecutionProcessor) {
                DataIntegratorCommon.Setting.ConnectionTaskSetting conKeep = new DataIntegratorCommon.Setting.ConnectionTaskSetting();
                // The connection object is pre-created so it can be passed by ref to the lookup,
                // which fills it for the name shown below.
                DataIntegratorCommon.Utils.DataIntegratorUtils.FindConnectionSettingByID(StudioUtils.ConnectionSettingList, CustomProcessor.ConnectionID, ref conKeep);
                html.AppendLine("<tr><td colspan='2' class='flowdetail head'>");
                html.AppendLine(StudioUtils.HtmlEncode(lblExeSql.Text));
                html.AppendLine("</td></tr>");
                html.AppendLine("<tr><td class='flowdetail head2'>");
                html.AppendLine(StudioUtils.HtmlEncode(lblConnection.Text));
                html.AppendLine("</td><td class='flowdetail'>");
                html.AppendLine(StudioUtils.HtmlEncode(conKeep.ConnectionName));
                html.AppendLine("</td></tr>");
                html.AppendLine("<tr><td colspan='2' class='flowdetail'>");
                html.AppendLine(StudioUtils.HtmlEncode(CustomProcessor.ProcessorSqlDetail));
                html.AppendLine("</td></tr>");
            }

            // File operations and local backup are both shown only under the file-operation flag.
            // Backup is checked separately, so it can appear without a move or other operation.
            if (CustomProcessor.HaveFileOperationProcessor) {
                // DoNothing produces no section. Other operations are shown by their enum member
                // name.
                if (CustomProcessor.FileOperation != DataIntegratorCommon.Common.CommonEnums.FileOperationType.DoNothing) {
                    html.AppendLine("<tr><td colspan='2' class='flowdetail head'>");
                    html.AppendLine(StudioUtils.HtmlEncode(lblFileTreatment.Text));
                    html.AppendLine("</td></tr>");
                    html.AppendLine("<tr><td colspan='2' class='flowdetail'>");
                    html.AppendLine(StudioUtils.HtmlEncode(CustomProcessor.FileOperation.ToString()));
                    html.AppendLine("</td></tr>");
                    // Only Move shows a destination. That is either the "same folder" label text
                    // or the configured folder, plus a preview of the resulting file name.
                    if (CustomProcessor.FileOperation == DataIntegratorCommon.Common.CommonEnums.FileOperationType.Move) {
                        string sDestFolder = "";
                        if (CustomProcessor.FileOperationIsMoveSameDir) {
                            sDestFolder = lblSameFolder.Text;
                        } else {
                            sDestFolder = CustomProcessor.FileOperationMoveDestDir;
                        }
                        string sDestFileName = "";
                        // The file name preview is based on the mapping's source table name, which
                        // for file sources is the file being processed.
                        sDestFileName = GetOperationFileNameView(tableMappingSetting.TableNameFrom, CustomProcessor.FileOperationRenameType);

                        html.AppendLine("<tr><td class='flowdetail head2'>");
                        html.AppendLine(StudioUtils.HtmlEncode(lblFileOperationFolder.Text));
                        html.AppendLine("</td><td class='flowdetail'>");
                        html.AppendLine(StudioUtils.HtmlEncode(sDestFolder));
                        html.AppendLine("</td></tr>");
                        html.AppendLine("<tr><td class='flowdetail head2'>");
                        html.AppendLine(StudioUtils.HtmlEncode(lblFileOperationFile.Text));
                        html.AppendLine("</td><td class='flowdetail'>");
                        html.AppendLine(StudioUtils.HtmlEncode(sDestFileName));
                        html.AppendLine("</td></tr>");
                    }
                }

                // The backup folder is either the system-folder label text or the configured
                // backup folder. The file name uses the backup's own rename type.
                if (CustomProcessor.FileLocalBackup) {
                    html.AppendLine("<tr><td colspan='2' class='flowdetail head'>");
                    html.AppendLine(StudioUtils.HtmlEncode(lblFileBackup.Text));
                    html.AppendLine("</td></tr>");
                    string sBkupFolder = "";
                    if (CustomProcessor.FileLocalBackupIsUseSystemDir) {
                        sBkupFolder = lblFileBackupSystemFolder.Text;
                    } else {
                        sBkupFolder = CustomProcessor.FileLocalBackupDir;
                    }
                    string sBkupFileName = "";
                    sBkupFileName = GetOperationFileNameView(tableMappingSetting.TableNameFrom, CustomProcessor.FileLocalBackupRenameType);
                    html.AppendLine("<tr><td class='flowdetail head2'>");
                    html.AppendLine(StudioUtils.HtmlEncode(lblFileOperationFolder.Text));
                    html.AppendLine("</td><td class='flowdetail'>");
                    html.AppendLine(StudioUtils.HtmlEncode(sBkupFolder));
                    html.AppendLine("</td></tr>");
                    html.AppendLine("<tr><td class='flowdetail head2'>");
                    html.AppendLine(StudioUtils.HtmlEncode(lblFileOperationFile.Text));
                    html.AppendLine("</td><td class='flowdetail'>");
                    html.AppendLine(StudioUtils.HtmlEncode(sBkupFileName));
                    html.AppendLine("</td></tr>");
                }
            }//if (CustomProcessor.HaveFileOperationProcessor)

            // The mail starts as an empty message. It stays empty when a template ID is set but no
            // template with that ID is found, and then the To, Subject and body cells are blank
            // and the template name is empty.
            if (CustomProcessor.HaveMailSendProcessor) {
                DataIntegratorCommon.Setting.MailMessageInfo mail = new DataIntegratorCommon.Setting.MailMessageInfo();
                string templateName = string.Empty;
                // A template ID takes precedence: the template's message and name are used. The
                // handler's inline message is used only when no template ID is set.
                if (!string.IsNullOrEmpty(CustomProcessor.ProcessorMailTemplateID)) {
                    DataIntegratorCommon.Setting.MailTemplateSetting template = new DataIntegratorCommon.Setting.MailTemplateSetting();
                    bool result = DataIntegratorCommon.Utils.DataIntegratorUtils.FindMailTemplateSettingByID(StudioUtils.MailTemplateSettingList, CustomProcessor.ProcessorMailTemplateID, ref template);
                    if (result) {
                        mail = template.MailMessage;
                        templateName = template.MailTemplateName;
                    }
                } else {
                    mail = CustomProcessor.MailMessage;
                }
                html.AppendLine("<tr><td colspan='2' class='flowdetail head'>");
                html.AppendLine(StudioUtils.HtmlEncode(lblSendMail.Text));
                html.AppendLine("</td></tr>");
                // The template row is shown whenever an ID is set, even if the lookup failed and
                // the name is empty.
                if (!string.IsNullOrEmpty(CustomProcessor.ProcessorMailTemplateID)) {
                    html.AppendLine("<tr><td class='flowdetail head2'>");
                    html.AppendLine(StudioUtils.HtmlEncode(lblMailTemplate.Text));
                    html.AppendLine("</td><td class='flowdetail'>");
                    html.AppendLine(StudioUtils.HtmlEncode(templateName));
                    html.AppendLine("</td></tr>");
                }
                html.AppendLine("<tr><td class='flowdetail head2'>");
                html.AppendLine(StudioUtils.HtmlEncode("To"));
                html.AppendLine("</td><td class='flowdetail'>");
                html.AppendLine(StudioUtils.HtmlEncode(mail.MailTo));
                html.AppendLine("</td></tr>");
                // CC appears only when non-empty, while To and Subject rows are always written.
                if (!string.IsNullOrEmpty(mail.MailCC)) {
                    html.AppendLine("<tr><td class='flowdetail head2'>");
                    html.AppendLine(StudioUtils.HtmlEncode("CC"));
                    html.AppendLine("</td><td class='flowdetail'>");
                    html.AppendLine(StudioUtils.HtmlEncode(mail.MailCC));
                    html.AppendLine("</td></tr>");
                }
                html.AppendLine("<tr><td class='flowdetail head2'>");
                html.AppendLine(StudioUtils.HtmlEncode(lblMailSubject.Text));
                html.AppendLine("</td><td class='flowdetail'>");
                html.AppendLine(StudioUtils.HtmlEncode(mail.MailSubject));
                html.AppendLine("</td></tr>");
                html.AppendLine("<tr><td colspan='2' class='flowdetail'>");
                html.AppendLine(StudioUtils.HtmlEncodePre(mail.MailBody));
                html.AppendLine("</td></tr>");
            }//if (CustomProcessor.HaveMailSendProcessor)

            html.AppendLine("</table>");
            return html.ToString();
        }

        /// <summary>
        /// ファイル操作のリネームタイプの表示する内容を取得
        /// </summary>
        /// <param name="fileRenameType"></param>
        /// <returns></returns>
        private string GetOperationFileNameView(string FileName, DataIntegratorCommon.Common.CommonEnums.FileRenameType fileRenameType) {
            // Builds the text shown for a renamed file: the pattern with the 14-character
            // timestamp format in braces, then "e.g" with an example using the current time. The
            // example therefore changes each time the page is built.
            DateTime RunDate = DateTime.Now;
            string stampString = "yyyyMMddHHmmss";
            string outFile = "";
            // Trace for "data.csv": SameFileName gives "Same Filename  (data.csv)"; AddPrefix
            // gives "{yyyyMMddHHmmss}.data.csv" and an example with the current time's 14 digits
            // in place of the braces. A rename type matching no branch returns an empty string.
            if (fileRenameType == DataIntegratorCommon.Common.CommonEnums.FileRenameType.SameFileName) {
                outFile = "Same Filename  (" + FileName + ")";
            } else if (fileRenameType == DataIntegratorCommon.Common.CommonEnums.FileRenameType.AddPrefix) {
                outFile = "{" + stampString + "}." + FileName + Environment.NewLine;
                outFile = outFile + "e.g ";

                outFile = outFile + RunDate.ToString(stampString) + "." + FileName;
            } else if (fileRenameType == DataIntegratorCommon.Common.CommonEnums.FileRenameType.AddMiddle) {
                // AddMiddle puts the stamp between base name and extension: "data.csv" gives
                // "data.{yyyyMMddHHmmss}.csv". A name without an extension simply ends with the
                // stamp.
                outFile = Path.GetFileNameWithoutExtension(FileName);
                outFile = outFile + ".{" + stampString + "}" + Path.GetExtension(FileName) + Environment.NewLine;
                outFile = outFile + "e.g " + Path.GetFileNameWithoutExtension(FileName);
                outFile = outFile + "." + RunDate.ToString(stampString) + Path.GetExtension(FileName);

            } else if (fileRenameType == DataIntegratorCommon.Common.CommonEnums.FileRenameType.AddSuffix) {
                // AddSuffix appends the stamp after the whole name, extension included: "data.csv"
                // gives "data.csv.{yyyyMMddHHmmss}".
                outFile = FileName;
                outFile = outFile + ".{" + stampString + "}" + Environment.NewLine + "e.g " + FileName;
                outFile = outFile + "." + RunDate.ToString(stampString);
            }
            return outFile;
        }

        /// <summary>
        /// Convenience overload that always encodes the detail. It is used for plain text and SQL;
        /// HTML fragments go through the overload with encoding off.
        /// </summary>
        private string GetFlowDetail(string className, string aname, string sTreatment, string sDetail, int index) {
            return GetFlowDetail(className, aname, sTreatment, sDetail, index, true);
        }

        /// <summary>
        /// Emits the first of two rows for one step. The label cell spans both rows and carries the
        /// anchor that the flowchart links target; the second row comes from GetTopButtonRow, which
        /// the caller must append right after.
        /// </summary>
        private string GetFlowDetail(string className, string aname, string sTreatment, string sDetail, int index, bool bEncoding) {
            // Even indices get "odd" and odd indices get "even", so row 0 is "odd".
            string formatString = @"<tr><td class='{0} processwidth texttop' rowspan='2'><a name='{1}'>{2}</a></td><td class='flowdetail " + (index % 2 == 0 ? "odd" : "even") + "'>{3}</td></tr>";
            // Encoding happens here only for the detail. The caption arrives already encoded from
            // every caller, and the class name and anchor are inserted as given.
            if (bEncoding) {
                sDetail = DataIntegratorStudio.Common.StudioUtils.HtmlEncodePre(sDetail);
            }
            return String.Format(formatString, className, aname, sTreatment, sDetail) + Environment.NewLine;
        }

        /// <summary>
        /// Builds the second row of each detail pair. Its single cell sits beside the spanning
        /// label cell and holds the back-to-top link.
        /// </summary>
        private string GetTopButtonRow() {
            string retString = "<tr>";
            retString = retString + "<td class='topbutton'>";
            // The link targets the "flowchart" anchor in the summary table's Detail heading. The
            // image is a PNG embedded as a data URI, so no file is loaded.
            retString = retString + @"<a href='#flowchart'><img src='data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAADEAAAAUCAIAAACrn0LOAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAATPSURBVEhLzVZZTFxVGJ5HH3zwyViqILVS9h1GwRYIYLWpGKsP1jQ2NWmAsg4DswEDDHtbFDWVpiw1JQ2VSme9c+8sDAMtkAJWoNBSBCyEVpwIYlUkJDB+516cDiPF+IB48uXk/Pf+5/zfPf92eXa7vVo9xi8wBogNgWJj0E4AdgNFTKyiXfPNA/DhpV8c2J2i9BdSAbk7DN8c3TMffa3qn+V5ZWkhB+bp/w/wE1KvFhh5AbmuL5wBurhCDv8BdZgALZ7LU2dwJMJkTKiEDpUyzrT82at2Bs7itkDNW6ADWP31c/yE62rY6DhkU+DtJpxwkJ+QzD7Z2g++7GtbWrlke3Rx7pd9mRpswHPu3JgS82tFJg4Hik3hUga0XkxX+wi0b1V3HqrsAK09GWpo+uToIqRMDKvzUqbGM508dDHqDFdOMOktoF+RafZm6byydMFi+u0zVvlXt6IKjSEimlWg9mZqiq8OI0Gcx+z80lPHrlSpRtdldkhbBp9PVQWL9OsyO2qpu+5pqi1ouXLyzdHHylV2e26zmRZfHtL2T6+uri6vrPz82zJxhIhwwn3wZYb3Pr5+/FwPbLTcuH+o0nqgyHTy/E2It6bm9xeZ3qzoWPh1GWKcwhyUR2HR2jMdJqEHJuexPlLTtS9b62LagQ2cOO7+uQzVrUxQMJEyY9LpzsLWkUbL/ZT6PpwYxHKCDmjBCxEyBgZqqbFdKcpnT7aNP3wE0f2UCrkMJyadtkKsb594OUtDFuaJp4+3Hv20G2vJ5W9x2Q67LnDlBKvhEqbOOJVY3hFbYk4os6Y3mK39rdHyzkD47i9OAAI2Sm6Egc/pex7p6l3J1+z2tQcLS24pSvYuEc7EZebhHzwz1Fhc6pwC1+4xG9aJpRYfgc5h1wWunBC/h6vI9+W3DCIk+QXWP34ssy8LlddpRduor1D3JE5uhJN9bnHJLZlwwlvo4Ilh8CEiHQvHqLg2+i/iieiJ9GFiWtU/HV/aHiyiQ8TGgmbl+MQFvsysaBsKlTDQIYG1kRM8BU4zP/0O0SNNDb+gN5z4opcwUI4idLC42juDj/TKhltVgVsWxb9xyqUipcxnupGYIpOfgArO0x+p6T2jmYyWmyuVw/x8Q2DeeoEBp2iW0zlmHJwQXvlXhiCOziy+c7YrrakfawwEUyibd02WSbdU0sScLW6Kx5wCEN1CKlzG1M8sXPjeVjdlK1QPS5oHLLdJXyxvG2qy3IuQGRwhRe6pkHD6hBrzzCCl64VTqjrTd4QIO+DHxDLLngxNuJSG2GCZAHWHuS3gxIlYohDg75/vPdHYd6zhZnxZ+3658cNzPTXaOwfLLfGK9kiZwZF6mFEMMXsL1jsmZvc0tVeWBlwjpIbdqUou4aHGFXdO7R+xgRPsRRUakqqsR2tvvHu26/VyS1yJ+XC1FRXhjQpLTLE5UvqYE7eFbSDOlkiW4AqRd05qxAMb1Z4IqPG4PsUKmCk0gThF+8GKjoQyC0ofvhgVIb7UggaCVyFiGgHHxfh2gPtIHuoeKRVca2Q/JUSkDxUj4/ToCUF5ZA6R0Jgd24jaNgAnoxWmNfbz7swueqRrkbqovxwQqpvCobBNeC5Zyc83ruE/ExmxurZmGJozjdh2EMbbtq67pMTb7fY/AY1+B5vRVL1NAAAAAElFTkSuQmCC' border=""0""' /></a>";
            retString = retString + "</td></tr>";
            return retString;
        }

        /// <summary>
        /// Closes the form. The mapping view has no state to save.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e) {
            Close();
        }
    }
}
