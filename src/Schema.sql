-- HR database: the tables that the screens read and write (plain T-SQL).
CREATE TABLE HRDTIMERMACHINE (
    MACHINEID       BIGINT          NOT NULL PRIMARY KEY,
    MACHINECODE     VARCHAR(50)     NOT NULL,
    IPADDRESS       VARCHAR(50)     NULL,
    IPADDRESS2      VARCHAR(50)     NULL,
    LOCATION        NVARCHAR(200)   NULL,
    ACTIVE          INT             NOT NULL
);

CREATE TABLE HRDEMPLOYEE (
    EMPCODE                 VARCHAR(20)     NOT NULL PRIMARY KEY,
    SUBMITRESIGNATIONDATE   DATETIME        NULL
);

CREATE TABLE HRDEMPFINGERPRINT (
    EMPCODE     VARCHAR(20)     NOT NULL,
    FINGERID    INT             NOT NULL,
    FINGERINF   VARCHAR(8000)   NULL,
    PRIMARY KEY (EMPCODE, FINGERID)
);

CREATE TABLE HRDEMPTIMERMACHINE (
    MACHINEID       BIGINT          NOT NULL,
    EMPCODE         VARCHAR(20)     NULL,
    EMPIDINMACHINE  INT             NOT NULL
);

CREATE TABLE HRDEmpRawTimer (
    MachineID       INT             NOT NULL,
    EmpIDinMachine  INT             NOT NULL,
    RawDate         VARCHAR(20)     NOT NULL,
    IPAddress       VARCHAR(50)     NULL,
    EmpCode         VARCHAR(20)     NULL,
    UpLoadTime      DATETIME        NULL
);
