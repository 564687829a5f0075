/*
 * Runs the save routine of the subject-comment form end to end and checks the document it writes.
 * Folder builds a fresh temporary working folder: it copies in the shipped templates and INI files
 * and creates a SQLite file named bname.mdb holding one pupil table, then makes that folder the
 * process working directory. Save chains Folder, save_subjmal_hml and a read of
 * hwp/<class>_<subject>.hwp. PupilCells parses that output as XML to pick out pupil cells. Every
 * test must call Folder before saving, because the output is read through relative paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Mono.Data.Sqlite;
using Xunit;
using dravalio.schoolmaster.hf_save_subjmal;

// One class, so the tests run one at a time: each changes the working directory.
public class Form1Tests
{
    static object[] Pupil(int bno, string name, string comment, string binout = "0")
    {
        // The values follow the column order of the CREATE TABLE in Folder: bno, bname, bmw,
        // binout, then the subject column. A binout other than "0" marks a pupil whom the
        // moved-out test expects to be dropped.
        return new object[] { bno, name, "여", binout, comment };
    }

    // Works in a new folder holding the shipped templates and settings, an hwp folder and a
    // bname.mdb whose table holds the given pupils.
    static void Folder(string table, string subj, params object[][] pupils)
    {
        string shipped = AppDomain.CurrentDomain.BaseDirectory;
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "prt_db", "subjmal"));
        Directory.CreateDirectory(Path.Combine(dir, "hwp"));
        foreach (string file in Directory.GetFiles(Path.Combine(shipped, "prt_db", "subjmal")).Concat(Directory.GetFiles(shipped, "*.ini")))
            File.Copy(file, Path.Combine(dir, file.Substring(shipped.Length).TrimStart(Path.DirectorySeparatorChar)));
        using (var db = new SqliteConnection("Data Source=" + Path.Combine(dir, "bname.mdb")))
        {
            db.Open();
            // Names are bracketed because the table name "34" and subject columns such as 도덕1 are
            // not plain identifiers. The subject key itself becomes the comment column's name.
            new SqliteCommand("CREATE TABLE [" + table + "] (bno INTEGER, bname TEXT, bmw TEXT, binout TEXT, [" + subj + "] TEXT)", db).ExecuteNonQuery();
            foreach (object[] pupil in pupils)
            {
                var insert = new SqliteCommand("INSERT INTO [" + table + "] VALUES (@p0, @p1, @p2, @p3, @p4)", db);
                for (int i = 0; i < pupil.Length; i++) insert.Parameters.AddWithValue("@p" + i, pupil[i]);
                insert.ExecuteNonQuery();
            }
        }
        Directory.SetCurrentDirectory(dir);
    }

    // The document written for class 3_4 from table [34], or null when none was written.
    static string Save(string subj, params object[][] pupils)
    {
        Folder("34", subj, pupils);
        // For class key "3_4" and subject 도덕1, the expected file is hwp/3_4_도덕1.hwp.
        new Form1(0).save_subjmal_hml("3_4", subj);
        string file = Path.Combine("hwp", "3_4_" + subj + ".hwp");
        return File.Exists(file) ? File.ReadAllText(file) : null;
    }

    // The pupils' cells of one column, in row order.
    static XElement[] PupilCells(string doc, int col)
    {
        return XDocument.Parse(doc).Descendants("CELL")
            .Where(c => (int)c.Attribute("ColAddr") == col && (int)c.Attribute("RowAddr") > 2).ToArray();
    }

    [Fact]
    public void Button_writes_class_3_4_moral_comments_and_opens_them()
    {
        Folder("34", "도덕1", Pupil(2, "이서연", "예절을 지킴"), Pupil(1, "김민준", "약속을 지킴."));
        var output = new StringWriter();
        Console.SetOut(output);
        using (var form = new Form1())
        {
            form.Show();
            // button1 is a private field, so it is reached by reflection. The form is shown first
            // because PerformClick only clicks a control that can be selected.
            var button = (Button)typeof(Form1).GetField("button1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            button.PerformClick();
        }
        string doc = File.ReadAllText(Path.Combine("hwp", "3_4_도덕1.hwp"));
        XElement table = XDocument.Parse(doc).Descendants("TABLE").Single();
        var rows = table.Elements("ROW").ToArray();
        Assert.Equal((string)table.Attribute("RowCount"), rows.Length.ToString());
        // Each cell's RowAddr must equal the index of its ROW, and RowCount must match the number
        // of rows written.
        Assert.All(rows, row => Assert.All(row.Elements("CELL"), cell => Assert.Equal(Array.IndexOf(rows, row), (int)cell.Attribute("RowAddr"))));
        Assert.DoesNotContain("レ", doc);
        Assert.Contains("<CHAR>도덕과 학기말 종합의견</CHAR>", doc);
        // The template's angle brackets around the semester reach the XML escaped. The 1 comes
        // from the subject key's suffix.
        Assert.Contains("<CHAR>3학년 4반 &lt;1학기&gt;</CHAR>", doc);
        Assert.Equal(new[] { "김민준", "이서연" }, PupilCells(doc, 1).Select(c => c.Value));
        Assert.Equal(new[] { "약속을 지킴.", "예절을 지킴." }, PupilCells(doc, 3).Select(c => c.Value));
        // The console output is expected to name the file with a backslash path, written as "open
        // " plus that path.
        Assert.Contains(@"hwp\3_4_도덕1.hwp", output.ToString());
    }

    [Fact]
    public void Own_class_reads_table_ban_and_heading_from_usd_ini()
    {
        Folder("ban", "종합2", Pupil(1, "정하늘", "꼼꼼함"));
        // With class key "d", the table is [ban], and the heading 6학년 2반 comes from this login
        // entry.
        File.WriteAllText("usd.ini", "[login]\nuser=6학년_2반\n");
        new Form1(0).save_subjmal_hml("d", "종합2");
        string doc = File.ReadAllText(Path.Combine("hwp", "d_종합2.hwp"));
        Assert.Contains("<CHAR>6학년 2반 &lt;2학기&gt;</CHAR>", doc);
        Assert.Equal("정하늘", PupilCells(doc, 1).Single().Value);
    }

    [Theory]
    [InlineData("바생1", "바른생활과 학기말 종합의견")]
    [InlineData("슬생1", "슬기로운생활과 학기말 종합의견")]
    [InlineData("즐생1", "즐거운생활과 학기말 종합의견")]
    [InlineData("창체1", "창의적 체험활동 상황")]
    [InlineData("종합1", "행동특성 및 종합의견")]
    [InlineData("국어1", "국어과 학기말 종합의견")]
    public void Subject_key_picks_the_title(string subj, string title)
    {
        Assert.Contains("<CHAR>" + title + "</CHAR>", Save(subj, Pupil(1, "김민준", "")));
    }

    [Fact]
    public void Moved_out_and_nameless_pupils_are_left_out()
    {
        string doc = Save("도덕1", Pupil(1, "김민준", "a"), Pupil(2, "박지호", "b", "1"), Pupil(3, "", "c"));
        Assert.Equal(new[] { "김민준" }, PupilCells(doc, 1).Select(c => c.Value));
    }

    [Fact]
    public void Comments_end_in_one_period_unless_empty()
    {
        string doc = Save("도덕1", Pupil(1, "가", ""), Pupil(2, "나", "Good.."), Pupil(3, "다", "Good"));
        // Repeated trailing periods collapse to one, a missing period is added, and an empty
        // comment stays empty.
        Assert.Equal(new[] { "", "Good.", "Good." }, PupilCells(doc, 3).Select(c => c.Value));
    }

    [Theory]
    [InlineData(20, "3000")]
    [InlineData(60, "1184")]
    public void Row_height_is_clamped(int count, string height)
    {
        string doc = Save("도덕1", Enumerable.Range(1, count).Select(i => Pupil(i, "학생" + i, "")).ToArray());
        Assert.All(PupilCells(doc, 3), c => Assert.Equal(height, (string)c.Attribute("Height")));
    }

    [Fact]
    public void Empty_roster_shows_its_message_and_writes_no_file()
    {
        Form dialog = null;
        // Save blocks inside the modal message box, so this WinForms timer fires on that dialog's
        // message loop, records the topmost open form and closes it, letting Save return.
        var timer = new Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
            if (dialog != null) dialog.Close();
        };
        timer.Start();
        Assert.Null(Save("도덕1"));
        Assert.NotNull(dialog);
    }
}
