-- MariaDB schema of the Mandate Report (MariaDB stands in for SQL Server). Safe to load again: data stays.
CREATE TABLE IF NOT EXISTS tblBank (
  nBankId INT PRIMARY KEY,
  sBankName VARCHAR(100) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblGroup (
  strGroupId VARCHAR(20) PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS tblMandate (
  nId INT AUTO_INCREMENT PRIMARY KEY,
  sClientID VARCHAR(20) NOT NULL,
  sGroupId VARCHAR(20) NOT NULL,
  sMandateId VARCHAR(20) NOT NULL,
  UMRN VARCHAR(30) NULL,
  cMandateType CHAR(1) NOT NULL,            -- I, X or E
  sStatus VARCHAR(20) NOT NULL,
  nBankId INT NOT NULL,
  sAccountNo VARCHAR(30) NOT NULL,
  BANKCODE VARCHAR(20) NOT NULL,
  sIFSCCode VARCHAR(11) NOT NULL,
  sMICRCode VARCHAR(9) NOT NULL,
  sBSEUCC VARCHAR(20) NOT NULL,
  Authorize VARCHAR(100) NOT NULL,
  sMobileNo VARBINARY(200) NOT NULL,         -- GZip bytes
  sEmail VARBINARY(400) NOT NULL,            -- GZip bytes
  nAmount DECIMAL(12,2) NOT NULL,
  sAmountInWords VARCHAR(200) NOT NULL,
  dtDate DATETIME NOT NULL,
  dtStart DATE NOT NULL,
  dtEnd DATE NOT NULL
);

CREATE OR REPLACE PROCEDURE stp_WAGetBankList(p_Search VARCHAR(100), p_BankName VARCHAR(100), p_BankId INT,
  p_UserId VARCHAR(20), p_GroupId VARCHAR(20), p_PlazaMode INT)
  SELECT nBankId AS `Bank Id`, sBankName AS `Bank Name` FROM tblBank
  WHERE (IFNULL(p_BankName, '') = '' OR sBankName = p_BankName) AND (p_BankId = -1 OR nBankId = p_BankId)
  ORDER BY sBankName;

CREATE OR REPLACE PROCEDURE stp_WAGetGroupList()
  SELECT strGroupId FROM tblGroup ORDER BY strGroupId;

-- Mandate type '0', bank '0', and an empty status, client or group mean all; id 0 means every mandate.
CREATE OR REPLACE PROCEDURE stp_MFGetMandateReport(p_Id INT, p_MandateType VARCHAR(1), p_FromDate VARCHAR(20),
  p_ToDate VARCHAR(20), p_BankId VARCHAR(10), p_ClientId VARCHAR(20), p_GroupId VARCHAR(20), p_Status VARCHAR(20))
  SELECT m.nId, m.sClientID, m.sMandateId, m.UMRN, b.sBankName, m.sAccountNo, m.nAmount,
    CASE m.cMandateType WHEN 'I' THEN 'I-SIP' WHEN 'X' THEN 'X-SIP' ELSE 'E-SIP' END AS MandateType,
    m.sStatus, m.dtDate, m.sGroupId, m.BANKCODE, m.Authorize, m.sIFSCCode, m.sMICRCode, m.sBSEUCC,
    m.sMobileNo, m.sEmail, m.sAmountInWords, DATE_FORMAT(m.dtDate, '%Y%m%d') AS `Date`,
    DATE_FORMAT(m.dtStart, '%Y%m%d') AS StartDate, DATE_FORMAT(m.dtEnd, '%Y%m%d') AS EndDate
  FROM tblMandate m JOIN tblBank b ON b.nBankId = m.nBankId
  WHERE (p_Id = 0 OR m.nId = p_Id) AND (p_MandateType = '0' OR m.cMandateType = p_MandateType)
    AND (p_BankId = '0' OR m.nBankId = p_BankId) AND (p_Status = '' OR m.sStatus = p_Status)
    AND (p_ClientId = '' OR m.sClientID = p_ClientId) AND (p_GroupId = '' OR m.sGroupId = p_GroupId)
    AND m.dtDate BETWEEN p_FromDate AND p_ToDate
  ORDER BY m.dtDate, m.nId;
