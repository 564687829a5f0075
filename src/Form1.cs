/*
 * Builds a printable class list of one subject's end-of-term comments and opens it.
 * save_subjmal_hml reads bno, bname, bmw and the subject's own column from one class table of
 * bname.mdb, keeping rows whose binout is '0' and whose name is not empty. It then joins template
 * fragments from .\prt_db\subjmal, filling their tokens with values from printhml.ini, the class
 * heading, table sizes and one row per pupil. The result is written under .\hwp and opened. The
 * button runs it for class "3_4" and subject "도덕1".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

namespace dravalio.schoolmaster.hf_save_subjmal
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Skips InitializeComponent, so this instance has no button; save_subjmal_hml does not use
        /// the form's controls.
        /// </summary>
        public Form1(int anyok)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Shows the wait cursor, since the call below runs on the UI thread and blocks it
            // until it returns.
            Cursor.Current = Cursors.WaitCursor;
            save_subjmal_hml("3_4", "도덕1");
        }

        /// <summary>
        /// asubj is both the column to read and the subject code: its first two characters pick the
        /// title and its third is the term, so it needs at least three characters or the index
        /// throws.
        /// </summary>
        public void save_subjmal_hml(string hak_ban, string asubj)
        {
            string term_chr = asubj[2].ToString();

            // Five codes have fixed titles; any other prefix gets the general suffix, so "도덕1"
            // gives "도덕과 학기말 종합의견".
            string title = asubj.Substring(0, 2);
            if (title == "바생") 
            {
                title = "바른생활과 학기말 종합의견";
            }
            else if (title == "슬생")
            {
                title = "슬기로운생활과 학기말 종합의견";
            }
            else if (title == "즐생")
            {
                title = "즐거운생활과 학기말 종합의견";
            }
            else if (title == "창체")
            {
                title = "창의적 체험활동 상황";
            }
            else if (title == "종합")
            {
                title = "행동특성 및 종합의견";
            }
            else
            {
                title += "과 학기말 종합의견";
            }

            // Layout switches are fixed: one comment column, with with_gender_cells and with_gender_col both on.
            int ncol = 1;
            bool with_gender_cells = true;
            bool with_gender_col = true;
            // The four lists grow together, one entry per row read, so the same index in each
            // refers to the same pupil.
            List<string> bno_list = new List<string>();
            List<string> bname_list = new List<string>();
            List<string> bmw_list = new List<string>();
            List<string> comment_list = new List<string>();

            string ban_name = "ban";
            // "d" reads table "ban" and takes the heading from usd.ini. Otherwise hak_ban must hold
            // an underscore: "3_4" reads table "34".
            if (hak_ban != "d")
            {
                string[] grade_ban = hak_ban.Split('_');
                ban_name = grade_ban[0] + grade_ban[1];
            }

            // The database path is relative to the working directory, as are the template, ini and
            // output paths below.
            String conn_str = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=bname.mdb";
            OleDbConnection myConnection = new OleDbConnection(conn_str);
            OleDbDataReader reader = null;
            // The reader and connection are released also when the query fails.
            try
            {
                myConnection.Open();

                // Square brackets quote the column and table names, and any ']' is removed from
                // them first. Sorting by bno fixes the order of the printed rows.
                string commandStr =
                    "Select bno, bname, bmw, [" + asubj.Replace("]", "") +
                    "] From [" + ban_name.Replace("]", "") + "] Where binout = '0' and bname <> '' order by bno";
                OleDbCommand myCommand = new OleDbCommand(commandStr, myConnection);
                reader = myCommand.ExecuteReader();
                while (reader.Read())
                {
                    bno_list.Add(reader[0].ToString());
                    bname_list.Add(reader[1].ToString());
                    bmw_list.Add(reader[2].ToString());
                    // A non-empty comment ends with exactly one period: "Kind", "Kind." and
                    // "Kind.." all become "Kind."; an empty one stays empty.
                    if (reader[3].ToString() == "" || reader[3].ToString() == null)
                    {
                        comment_list.Add(reader[3].ToString());
                    }
                    else
                    {
                        comment_list.Add(reader[3].ToString().TrimEnd('.') + ".");
                    }
                }
            }
            finally
            {
                if (reader != null) reader.Close();
                myConnection.Close();
            }
            int pupil_count = bno_list.Count;

            // This return must come before the division by pupil_count below. It also guarantees the
            // [0] reads of the lists further down.
            if (bno_list.Count < 1)
            {
                MessageBox.Show("학생명부에 명단이 입력되지 않았습니다. " +
                                "먼저 학생 명부에 명단을 입력하시기 바랍니다."); return;
            }

            int pupils_height = 66090;

            int comments_width = 44188;
            if (with_gender_col == true) comments_width = comments_width - 1952;

            // Each row's height is its share of pupils_height, clamped to 1184..3000. With 30 pupils it is
            // 2203, with 60 it is 1101 and becomes 1184, with 20 it is 3304 and becomes 3000. rwid
            // is 44188 - 1952 = 42236 for one column.
            int rhei = pupils_height / pupil_count;
            int rwid = comments_width / ncol;
            //rhei가 너무 작거나 크면 임의로 조정
            if (rhei < 1184)
            {
                rhei = 1184;
            }
            else if (rhei > 3000)
            {
                rhei = 3000;
            }

            string direct_str = @".\prt_db\subjmal\banlist_pfdb_";

            StringBuilder res_str = new StringBuilder(300000);
            StringBuilder tmp_str = new StringBuilder(10000);
            dravalio.schoolmaster.g_siilsu_get.Form1 g_si_g = new dravalio.schoolmaster.g_siilsu_get.Form1(0);
            string tmp_3c4 = g_si_g.get_fromfile(direct_str + "3cell4");
            string tmp_c12 = g_si_g.get_fromfile(direct_str + "4cell12");
            string tmp_c3 = g_si_g.get_fromfile(direct_str + "4cell3");
            string tmp_c4 = g_si_g.get_fromfile(direct_str + "4cell4");
            // The six tokens below are replaced right after 1pre is appended, so only 1pre's text
            // is searched. The printhml.ini value must split on 'ロ' into at least six parts or the
            // indexing throws.
            res_str.Append(g_si_g.get_fromfile(direct_str + "1pre"));
            string[] splitfont = inicls.IniControl.getIni(@".\printhml.ini", "gyangsic", "gfont").Split('ロ');
            res_str.Replace("レ폰트1", splitfont[4]);
            res_str.Replace("レ폰트2", splitfont[0]);
            res_str.Replace("レ폰트3", splitfont[3]);
            res_str.Replace("レ폰트4", splitfont[1]);
            res_str.Replace("レ폰트5", splitfont[2]);
            res_str.Replace("レ배경색1", splitfont[5]);
            res_str.Append(g_si_g.get_fromfile(direct_str + "2tablehead"));
            // For "3_4" in term "1" the heading reads "3학년 4반 <1학기>". For "d" both parts come from
            // the usd.ini user value, which must contain an underscore.
            if (hak_ban != "d")
            {
                string[] grade_ban = hak_ban.Split('_');
                res_str.Replace("レ학교", g_si_g.get_text(grade_ban[0] + "학년 " + grade_ban[1] + "반 <" + term_chr + "학기>"));
            }
            else
            {
                string[] grade_ban = inicls.IniControl.getIni(@".\usd.ini", "login", "user").Split('_');
                res_str.Replace("レ학교", g_si_g.get_text(grade_ban[0] + " " + grade_ban[1] + " <" + term_chr + "학기>"));
            }
            res_str.Replace("レ아동명부", title);

            // With one column and with_gender_col on, colsu is 4 and zone_end_col is 3. With 30 pupils zone_end_row is
            // 32 and row_count is 33.
            int colsu = ncol + 2;
            if (with_gender_col == true) colsu++;
            res_str.Replace("レ타이틀콜스팬", colsu.ToString());
            int zone_end_col = colsu - 1;

            int zone_end_row = pupil_count + 2;
            res_str.Replace("レ셀존카운트", "1");
            res_str.Replace("レ셀존엔드로", zone_end_row.ToString());
            res_str.Replace("レ셀존엔드콜", zone_end_col.ToString());
            int row_count = zone_end_row + 1;
            int col_count = zone_end_col + 1;
            res_str.Replace("レ로카운트", row_count.ToString());
            res_str.Replace("レ콜카운트", col_count.ToString());
            string row_break = "</ROW><ROW>";

            // tmp_str holds one fragment at a time. Per-row tokens such as レ번 and レ로에 are replaced
            // in it before it is appended, because a Replace on res_str would change every row
            // already written.
            tmp_str.Append(g_si_g.get_fromfile(direct_str + "3cell12"));
            // Comment columns are numbered from comment_col, which is 3 when with_gender_cells is on.
            int comment_col = 2;
            if (with_gender_cells == true)
            {
                tmp_str.Append(g_si_g.get_fromfile(direct_str + "3cell3"));
                comment_col++;
            }
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            // The header adds one 3cell4 cell per comment column, numbered from comment_col; with
            // ncol 1 it is a single cell at column 3.
            int n = comment_col;
            for (int ii = 0; ii < ncol; ii++)
            {
                tmp_str.Append(tmp_3c4);
                tmp_str.Replace("レ콜에", n.ToString());
                n = n + 1;
            }
            tmp_str.Replace("レ보드필", "6");
            tmp_str.Replace("レ제", "교과 의견");
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            // 바닥쓰기
            res_str.Append(row_break);
            // Pupil rows start at address 3. The first one is written on its own with レ보드필 "3",
            // the loop below writes the rest with "2".
            int row_addr = 3;
            tmp_str.Append(tmp_c12);
            if (with_gender_cells == true) tmp_str.Append(tmp_c3);
            tmp_str.Replace("レ번", bno_list[0]);
            // Names and comments pass through get_text; numbers and bmw values go in as read.
            tmp_str.Replace("レ명", g_si_g.get_text(bname_list[0]));
            tmp_str.Replace("レ여", bmw_list[0]);
            tmp_str.Replace("レ보드필", "3");
            tmp_str.Replace("レ로에", row_addr.ToString());
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            n = comment_col;
            for (int ii = 0; ii < ncol; ii++)
            {
                tmp_str.Append(tmp_c4);
                tmp_str.Replace("レ콜에", n.ToString());
                n = n + 1;
            }
            tmp_str.Replace("レ내", g_si_g.get_text(comment_list[0]));
            tmp_str.Replace("レ보드필", "3");
            tmp_str.Replace("レ로에", row_addr.ToString());
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            // Writes pupils 2 to pupil_count; with 30 pupils the last row gets address 32, equal
            // to zone_end_row.
            for (int ii = 0; ii < pupil_count - 1; ii++)
            {
                res_str.Append(row_break);
                tmp_str.Append(tmp_c12);
                row_addr++;
                if (with_gender_cells == true) tmp_str.Append(tmp_c3);
                tmp_str.Replace("レ번", bno_list[ii + 1]);
                tmp_str.Replace("レ명", g_si_g.get_text(bname_list[ii + 1]));
                tmp_str.Replace("レ여", bmw_list[ii + 1]);
                tmp_str.Replace("レ보드필", "2");
                tmp_str.Replace("レ로에", row_addr.ToString());
                res_str.Append(tmp_str);
                tmp_str.Remove(0, tmp_str.Length);

                n = comment_col;
                for (int iii = 0; iii < ncol; iii++)
                {
                    tmp_str.Append(tmp_c4);
                    tmp_str.Replace("レ콜에", n.ToString());
                    n = n + 1;
                }
                tmp_str.Replace("レ내", g_si_g.get_text(comment_list[ii + 1]));
                tmp_str.Replace("レ보드필", "2");
                tmp_str.Replace("レ로에", row_addr.ToString());

                res_str.Append(tmp_str);
                tmp_str.Remove(0, tmp_str.Length);
            }
            // Height and width tokens are replaced only now, over all text so far, so every row
            // and cell gets the same rhei and rwid.
            res_str.Replace("レ높", rhei.ToString());
            res_str.Replace("レ넓", rwid.ToString());
            // Collapses any doubled <ROW> into one before the last row is closed and the tail
            // appended.
            res_str.Replace("<ROW><ROW>", "<ROW>");
            res_str.Append("</ROW>");
            res_str.Append(g_si_g.get_fromfile(direct_str + "5tail"));

            // The button's call writes .\hwp\3_4_도덕1.hwp, overwriting any file of that name; the
            // hwp folder must exist or the StreamWriter constructor throws.
            string filename = @".\hwp\" + hak_ban + "_" + asubj + ".hwp";
            StreamWriter sw = new StreamWriter(filename);
            sw.Write(res_str);
            sw.Close();
            // Opens the file with the program the system associates with its extension.
            Process.Start(filename);
        }
    }
}
