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
        /// Skips InitializeComponent, so button1 stays null in forms built this way.
        /// </summary>
        public Form1(int anyok)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Class and subject are fixed here: class 3_4, subject key "도덕1".
            save_subjmal_hml("3_4", "도덕1");
        }

        public void save_subjmal_hml(string hak_ban, string asubj)
        {
            // asubj needs at least three characters: the third is the term and the first two pick
            // the title, so "도덕1" gives term "1".
            char term_chr_ch = asubj[2];
            string term_chr = term_chr_ch.ToString();

            string asubj2 = asubj.Substring(0, 2);
            if (asubj2 == "바생") 
            {
                asubj2 = "바른생활과 학기말 종합의견";
            }
            else if (asubj2 == "슬생")
            {
                asubj2 = "슬기로운생활과 학기말 종합의견";
            }
            else if (asubj2 == "즐생")
            {
                asubj2 = "즐거운생활과 학기말 종합의견";
            }
            else if (asubj2 == "창체")
            {
                asubj2 = "창의적 체험활동 상황";
            }
            else if (asubj2 == "종합")
            {
                asubj2 = "행동특성 및 종합의견";
            }
            else
            {
                asubj2 += "과 학기말 종합의견";
            }

            // Layout switches are fixed: one comment column, with fjang and fjmk both on.
            int n1 = 0;
            int n2 = 0;
            int ncol = 1;
            int cont = 10;
            bool fjang = true;
            bool fjmk = true;
            List<string> list1 = new List<string>();
            List<string> list2 = new List<string>();
            List<string> list3 = new List<string>();
            List<string> list4 = new List<string>();

            string ban_name = "ban";
            // "d" reads table "ban" and takes the title from usd.ini. Otherwise hak_ban must hold
            // an underscore: "3_4" reads table "34".
            if (hak_ban != "d")
            {
                string[] splitsu = hak_ban.Split('_');
                ban_name = splitsu[0].ToString() + splitsu[1].ToString();
            }

            String conn_str = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=bname.mdb";
            OleDbConnection myConnection3 = new OleDbConnection(conn_str);
            OleDbDataReader reader = null;
            // The reader and connection are released also when the query fails.
            try
            {
                myConnection3.Open();

                // Closing brackets are stripped so each name stays inside its bracketed identifier.
                string commandStr =
                    "Select bno, bname, bmw, [" + asubj.Replace("]", "") +
                    "] From [" + ban_name.Replace("]", "") + "] Where binout = '0' and bname <> '' order by bno";
                OleDbCommand myCommand = new OleDbCommand(commandStr, myConnection3);
                reader = myCommand.ExecuteReader();
                while (reader.Read())
                {
                    list1.Add(reader[0].ToString());
                    list2.Add(reader[1].ToString());
                    list3.Add(reader[2].ToString());
                    // An empty comment stays empty. Others end in exactly one period: "Good.." becomes
                    // "Good.".
                    if (reader[3].ToString() == "" || reader[3].ToString() == null)
                    {
                        list4.Add(reader[3].ToString());
                    }
                    else
                    {
                        list4.Add(reader[3].ToString().TrimEnd('.') + ".");
                    }
                }
            }
            finally
            {
                if (reader != null) reader.Close();
                myConnection3.Close();
            }
            cont = list1.Count;

            // This return must come before the division by cont below. It also guarantees the
            // list[0] reads further down.
            if (list1.Count < 1)
            {
                MessageBox.Show("학생명부에 명단이 입력되지 않았습니다. " +
                                "먼저 학생 명부에 명단을 입력하시기 바랍니다."); return;
            }

            n2 = 66090;

            n1 = 44188;
            if (fjmk == true) n1 = n1 - 1952;

            // Each row's height is its share of n2, clamped to 1184..3000. With 30 pupils it is
            // 2203, with 60 it is 1101 and becomes 1184, with 20 it is 3304 and becomes 3000. rwid
            // is 44188 - 1952 = 42236 for one column.
            int rhei = n2 / cont;
            int rwid = n1 / ncol;
            //rhel이 너무 작으면 임의로 조정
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
            res_str.Append(g_si_g.get_fromfile(direct_str + "1pre"));
            char[] splitchar_jump = new char[] { 'ロ' };
            string[] splitfont = inicls.IniControl.getIni(@".\printhml.ini", "gyangsic", "gfont").Split(splitchar_jump);
            // These replacements run before 2tablehead is appended, so only tokens in 1pre are
            // filled. The gfont value needs at least six 'ロ'-separated parts.
            res_str.Replace("レ폰트1", splitfont[4]);
            res_str.Replace("レ폰트2", splitfont[0]);
            res_str.Replace("レ폰트3", splitfont[3]);
            res_str.Replace("レ폰트4", splitfont[1]);
            res_str.Replace("レ폰트5", splitfont[2]);
            res_str.Replace("レ배경색1", splitfont[5]);
            res_str.Append(g_si_g.get_fromfile(direct_str + "2tablehead"));
            if (hak_ban != "d")
            {
                string[] grade_ban = hak_ban.Split('_');
                res_str.Replace("レ학교", g_si_g.get_text(grade_ban[0] + "학년 " + grade_ban[1] + "반 <" + term_chr + "학기>"));
            }
            else
            {
                char[] splitcharu = new char[] { '_' };
                string[] splitsuu = inicls.IniControl.getIni(@".\usd.ini", "login", "user").Split(splitcharu);
                res_str.Replace("レ학교", g_si_g.get_text(splitsuu[0] + " " + splitsuu[1] + " <" + term_chr + "학기>"));
            }
            res_str.Replace("レ아동명부", asubj2);

            // With one column and fjmk on, colsu is 4 and colend3 is 3. With 30 pupils rowend3 is
            // 32 and colstart4 is 33.
            int colsu = ncol + 2;
            if (fjmk == true) colsu++;
            res_str.Replace("レ타이틀콜스팬", colsu.ToString());
            int colend3 = colsu - 1;

            int rowend3 = cont + 2;
            res_str.Replace("レ셀존카운트", "1");
            res_str.Replace("レ셀존엔드로", rowend3.ToString());
            res_str.Replace("レ셀존엔드콜", colend3.ToString());
            int colstart4 = rowend3 + 1;
            int colend4 = colend3 + 1;
            res_str.Replace("レ로카운트", colstart4.ToString());
            res_str.Replace("レ콜카운트", colend4.ToString());
            string rowx = "</ROW><ROW>";

            tmp_str.Append(g_si_g.get_fromfile(direct_str + "3cell12"));
            // Comment columns are numbered from rowperc, which is 3 when fjang is on.
            int rowperc = 2;
            if (fjang == true)
            {
                tmp_str.Append(g_si_g.get_fromfile(direct_str + "3cell3"));
                rowperc++;
            }
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            int n = rowperc;
            for (int ii = 0; ii < ncol; ii++)
            {
                tmp_str.Append(tmp_3c4);
                // Earlier copies no longer hold the token, so each Replace only affects the copy
                // just appended.
                tmp_str.Replace("レ콜에", n.ToString());
                n = n + 1;
            }
            tmp_str.Replace("レ보드필", "6");
            tmp_str.Replace("レ제", "교과 의견");
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            // 바닥쓰기
            res_str.Append(rowx);
            // Pupil rows are numbered from 3, after the header rows.
            int rowperc2 = 2;
            rowperc2 += 1;
            tmp_str.Append(tmp_c12);
            if (fjang == true) tmp_str.Append(tmp_c3);
            // The first pupil gets border value "3" and later pupils get "2", which is why it is
            // written outside the loop.
            tmp_str.Replace("レ번", list1[0]);
            tmp_str.Replace("レ명", g_si_g.get_text(list2[0]));
            tmp_str.Replace("レ여", list3[0]);
            tmp_str.Replace("レ보드필", "3");
            tmp_str.Replace("レ로에", rowperc2.ToString());
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            n = rowperc;
            for (int ii = 0; ii < ncol; ii++)
            {
                tmp_str.Append(tmp_c4);
                tmp_str.Replace("レ콜에", n.ToString());
                n = n + 1;
            }
            tmp_str.Replace("レ내", g_si_g.get_text(list4[0]));
            tmp_str.Replace("レ보드필", "3");
            tmp_str.Replace("レ로에", rowperc2.ToString());
            res_str.Append(tmp_str);
            tmp_str.Remove(0, tmp_str.Length);

            for (int ii = 0; ii < cont - 1; ii++)
            {
                res_str.Append(rowx);
                tmp_str.Append(tmp_c12);
                rowperc2++;
                if (fjang == true) tmp_str.Append(tmp_c3);
                tmp_str.Replace("レ번", list1[ii + 1]);
                tmp_str.Replace("レ명", g_si_g.get_text(list2[ii + 1]));
                tmp_str.Replace("レ여", list3[ii + 1]);
                tmp_str.Replace("レ보드필", "2");
                tmp_str.Replace("レ로에", rowperc2.ToString());
                res_str.Append(tmp_str);
                tmp_str.Remove(0, tmp_str.Length);

                n = rowperc;
                for (int iii = 0; iii < ncol; iii++)
                {
                    tmp_str.Append(tmp_c4);
                    tmp_str.Replace("レ콜에", n.ToString());
                    n = n + 1;
                }
                tmp_str.Replace("レ내", g_si_g.get_text(list4[ii + 1]));
                tmp_str.Replace("レ보드필", "2");
                tmp_str.Replace("レ로에", rowperc2.ToString());

                res_str.Append(tmp_str);
                tmp_str.Remove(0, tmp_str.Length);
            }
            // Height and width are filled last across the whole buffer, so every row template gets
            // the same values.
            res_str.Replace("レ높", rhei.ToString());
            res_str.Replace("レ넓", rwid.ToString());
            // Merges any doubled row opening produced where the appended pieces meet.
            res_str.Replace("<ROW><ROW>", "<ROW>");
            res_str.Append("</ROW>");
            res_str.Append(g_si_g.get_fromfile(direct_str + "5tail"));

            // The path is relative to the working directory and the hwp folder must exist. An
            // existing file is overwritten, for example .\hwp\3_4_도덕1.hwp.
            string filename = @".\hwp\" + hak_ban + "_" + asubj + ".hwp";
            StreamWriter sw = new StreamWriter(filename);
            sw.Write(res_str);
            sw.Close();
            // Opens the file with whatever program is associated with .hwp.
            Process.Start(filename);
        }
    }
}
