-- The free tables of eSolution's AdvDBRoot folder (Advantage opens the folder itself as a data source; the stand-in
-- keeps them in free.add there): the company list that ADMenu, eLeave's CC group setup and its report read.
CREATE TABLE MCOMPANY (COMPANY_CODE CHAR(20), COMPANY_NAME CHAR(100));
INSERT INTO MCOMPANY (COMPANY_CODE, COMPANY_NAME) VALUES ('DEMO', 'Demo Company');
