-- Sample pupil roster for the SQLite stand-in of bname.mdb: class 3_4 (table [34]) and the
-- user's own class "d" (table [ban]). binout '1' = moved out; an empty name is left out too.
CREATE TABLE [34] (bno INTEGER, bname TEXT, bmw TEXT, binout TEXT, [도덕1] TEXT, [창체1] TEXT, [종합1] TEXT);
INSERT INTO [34] VALUES (2, '이서연', '여', '0', '친구와 사이좋게 지내며 예절을 잘 지킴', '학급 행사에 즐겁게 참여함.', '성실하고 책임감이 강함.');
INSERT INTO [34] VALUES (1, '김민준', '남', '0', '약속의 소중함을 알고 실천함.', '', '밝고 명랑함');
INSERT INTO [34] VALUES (3, '박지호', '남', '1', '전학 감.', '', '');
INSERT INTO [34] VALUES (4, '', '여', '0', '이름 없는 줄', '', '');
INSERT INTO [34] VALUES (5, '최유나', '여', '0', '', '봉사 활동에 앞장섬..', '배려심이 깊음');
CREATE TABLE [ban] (bno INTEGER, bname TEXT, bmw TEXT, binout TEXT, [도덕1] TEXT, [창체1] TEXT, [종합1] TEXT);
INSERT INTO [ban] VALUES (1, '정하늘', '여', '0', '정직하게 행동함', '독서 동아리에서 활발히 활동함.', '꼼꼼하고 차분함.');
INSERT INTO [ban] VALUES (2, '강도윤', '남', '0', '예절 바르게 생활함..', '', '운동을 좋아하고 활발함');
INSERT INTO [ban] VALUES (3, '윤서준', '남', '1', '전출', '', '');
INSERT INTO [ban] VALUES (4, '', '남', '0', '', '', '');
