-- The database of SyraZo Center Web for the SQL Server stand-in (SQLite): every mapped table with its mapped
-- columns, the tables and columns the reports' SQL names that no entity maps, and the rows a first start needs.
-- Text compares without regard to case, as SQL Server's default collation does.

create table tAccountCenter (
    iAccountID integer primary key autoincrement,
    sBarCode text collate nocase,
    sSerialID text collate nocase not null,
    _sSerialID text collate nocase not null,
    sPassword text collate nocase,
    sTrueName text collate nocase,
    sIDType text collate nocase,
    sIDNumber text collate nocase,
    sSex text collate nocase,
    sBirthday text collate nocase,
    sNation text collate nocase,
    sCountry text collate nocase,
    sAddress text collate nocase,
    sDepartment text collate nocase,
    sCompanyID text collate nocase,
    tCreateDate datetime,
    sLevelName text collate nocase,
    iCountType int,
    iCost int,
    iMoney int,
    iDeposit int,
    iPresent int,
    iIncrease int,
    iExtraFee int,
    iDiscount int,
    iScore decimal,
    tLimitDate datetime,
    sGroupCode text collate nocase,
    iTotalCash decimal,
    nAccount blob,
    CenterGuid text collate nocase,
    sUserName text collate nocase
);

create table tAccountReport (
    id integer primary key autoincrement,
    tStartDate datetime,
    sBarCode text collate nocase,
    sSerialID text collate nocase,
    sIDNumber text collate nocase,
    sTrueName text collate nocase,
    iCountType tinyint,
    sLevelName text collate nocase,
    tCreateDate datetime,
    sUserName text collate nocase,
    sConsole text collate nocase,
    iMoney int,
    iPresent int,
    iDeposit int,
    tCreateTime datetime,
    sSerialIDDes text collate nocase,
    iAccountID bigint,
    iSecond int
);

create table tAccountDeposit (
    sBarCode text collate nocase not null,
    sSerialID text collate nocase not null,
    iDeposit int,
    _sSerialID text collate nocase not null,
    sDeposit text collate nocase,
    DepositGuid text collate nocase,
    primary key (sBarCode, sSerialID)
);

create table tAccountGroup (
    iGroupID integer primary key autoincrement,
    sGroupName text collate nocase,
    iScore int,
    iDiscount int,
    bAutoUp bit,
    bAutoDown bit,
    sRemark text collate nocase
);

create table tAccountLog (
    iLogID integer primary key autoincrement,
    sLogID text collate nocase,
    tDateTime datetime,
    iBookType int,
    iOperType int,
    sSerialID text collate nocase,
    sLevelName text collate nocase,
    iCost int,
    iMoney int,
    iDeposit int,
    iPresent int,
    iTime int,
    iIncrease int,
    iExtraFee int,
    iDiscount int,
    iScore int,
    tLimitDate datetime,
    iCash int,
    nLogCheck blob,
    nAccount blob,
    sRemark text collate nocase,
    sUserName text collate nocase,
    sConsole text collate nocase,
    sBarCode text collate nocase
);

create table tAccountMoney (
    sBarCode text collate nocase not null,
    sSerialID text collate nocase not null,
    iMoney int,
    _sSerialID text collate nocase not null,
    sMoney text collate nocase,
    MoneyGuid text collate nocase,
    primary key (sBarCode, sSerialID)
);

create table tAccountOnline (
    iOnlineID integer primary key autoincrement,
    sBarCode text collate nocase,
    sSerialID text collate nocase not null,
    _sSerialID text collate nocase not null,
    sPassword text collate nocase,
    sTrueName text collate nocase,
    sIDType text collate nocase,
    sIDNumber text collate nocase,
    sSex text collate nocase,
    sBirthday text collate nocase,
    sNation text collate nocase,
    sCountry text collate nocase,
    sAddress text collate nocase,
    sDepartment text collate nocase,
    sCompanyID text collate nocase,
    tCreateDate datetime,
    sLevelName text collate nocase,
    iCountType int,
    iCost int,
    iMoney int,
    iDeposit int,
    iPresent int,
    iIncrease int,
    iExtraFee int,
    iDiscount int,
    iScore decimal,
    tLimitDate datetime,
    sLinkGuid text collate nocase,
    sGroupCode text collate nocase,
    sUseBarCode text collate nocase not null,
    dtActiveTime datetime,
    iFirstType int,
    bFinish bit,
    nAccount blob
);

create table tAccountPresent (
    sBarCode text collate nocase not null,
    sSerialID text collate nocase not null,
    iPresent int,
    _sSerialID text collate nocase not null,
    sPresent text collate nocase,
    PresentGuid text collate nocase,
    primary key (sBarCode, sSerialID)
);

create table tDic_Areas (
    AreaID text collate nocase not null,
    AreaName text collate nocase,
    AreaEName text collate nocase,
    ProvinceID text collate nocase,
    CityID text collate nocase,
    DistrictID text collate nocase,
    CountryID text collate nocase,
    Creator int,
    CreateDate datetime,
    Editor int,
    EditDate datetime,
    IsDeleted bit,
    primary key (AreaID)
);

create table tBarGroup (
    iGroupID integer primary key autoincrement,
    sGroupCode text collate nocase not null,
    iGroupState int,
    sRemark text collate nocase,
    sStartID text collate nocase,
    sStopID text collate nocase,
    BarGRGuid text collate nocase
);

create table tBarInfo (
    iChainID integer primary key autoincrement,
    sBarCode text collate nocase not null,
    sBarName text collate nocase,
    sWenHuaID text collate nocase,
    sGongAnID text collate nocase,
    sGongShangID text collate nocase,
    sAddress text collate nocase,
    sZipCode text collate nocase,
    iClient int,
    sBarPhone text collate nocase,
    sBarAddress text collate nocase,
    sOwnerName text collate nocase,
    sOwnerPhone text collate nocase,
    sAdminName text collate nocase,
    sAdminPhone text collate nocase,
    iStatus int,
    sAccount text collate nocase,
    sPassword text collate nocase,
    sAuthCode text collate nocase,
    iBindType int,
    sIP text collate nocase,
    sHardwareCode text collate nocase,
    sZoneCode text collate nocase,
    sGroupCode text collate nocase,
    sChainScheme text collate nocase,
    sRuleScheme text collate nocase,
    sDepositScheme text collate nocase,
    dtCreateDate datetime,
    iIsValid int,
    sLevelScheme text collate nocase,
    iIsUpdateMember int,
    iExport int
);

create table tBarKey (
    iKeyID integer primary key autoincrement,
    sKeyName text collate nocase not null,
    iKeyType int,
    sRemark text collate nocase
);

create table tBarValue (
    iID integer primary key autoincrement,
    sBarCode text collate nocase not null,
    sKeyName text collate nocase not null,
    iKeyType int,
    sValue text collate nocase,
    sRemark text collate nocase
);

create table tCashBook (
    iCashBookID integer primary key autoincrement,
    sBarCode text collate nocase,
    iBookType int,
    iOperType tinyint,
    iCash int,
    sLogID text collate nocase,
    sObjDes text collate nocase,
    sOperDes text collate nocase,
    tDateTime datetime,
    sUserName text collate nocase,
    sConsole text collate nocase
);

create table tCashLog (
    iLogID integer primary key autoincrement,
    sLogID text collate nocase,
    tDateTime datetime,
    iBookType int,
    iOperType int,
    iCash int,
    nLogCheck blob,
    sRemark text collate nocase,
    sUserName text collate nocase,
    sConsole text collate nocase
);

create table tChainScheme (
    iSchemeID integer primary key autoincrement,
    sChainScheme text collate nocase,
    sBarCodes text collate nocase,
    bMoney bit,
    bDeposit bit,
    bPresent bit,
    iCost int,
    ChainSGuid text collate nocase
);

create table tComputerLog (
    iID integer primary key autoincrement,
    sBarCode text collate nocase,
    sComName text collate nocase,
    sComIP text collate nocase,
    sSerialID text collate nocase,
    dtStartTime datetime,
    dtStopTime datetime,
    iUseTime int,
    iClientType int,
    iCountType int,
    iFee int,
    iDepositFee int,
    iPresentFee int,
    iMoney int,
    iDeposit int,
    iPresent int,
    iTime int,
    iIncrease int,
    iExtraFee int,
    iVirtualFee int,
    iDiscount int,
    iScore int,
    sTrueName text collate nocase,
    sIDType text collate nocase,
    sIDNumber text collate nocase,
    sSex text collate nocase,
    sBirthday text collate nocase,
    sNation text collate nocase,
    sCountry text collate nocase,
    sAddress text collate nocase,
    sDepartment text collate nocase,
    nClientInfo blob,
    iCloud int,
    sLinkGUID text collate nocase,
    nLog blob,
    _sSerialID text collate nocase,
    _sIDNumber text collate nocase
);

create table tDepositDetail (
    iID integer primary key autoincrement,
    iScore int,
    iLimitDate int,
    iPresent int,
    iDeposit int,
    sDepositName text collate nocase,
    sDepositScheme text collate nocase,
    sLevelName text collate nocase,
    sort text collate nocase,
    bModify int,
    iPresentModify int,
    DepositDGuid text collate nocase
);

create table tDepositScheme (
    iSchemeID integer primary key autoincrement,
    sDepositScheme text collate nocase,
    iDepositUpdate int,
    iPresentUpdate int,
    DepositSGuid text collate nocase
);

create table tDict (
    iID integer primary key autoincrement,
    id int,
    xuhao int,
    paramtext1 text collate nocase,
    paramtext2 text collate nocase,
    paramint int,
    DictGuid text collate nocase
);

create table tHandOver (
    iTeamID integer primary key autoincrement,
    sTeamName text collate nocase,
    sConsole text collate nocase,
    sBarCode text collate nocase,
    iLastMoney int,
    iLastLeave int,
    iMoney int,
    iTemp int,
    iCost int,
    iDeposit int,
    iNegDeposit int,
    iChainCost int,
    iChainDeposit int,
    iTradeIn int,
    iTradeOut int,
    iIncrease int,
    iTmpExtraFee int,
    iExtraFee int,
    iCash int,
    iReal int,
    iUpPay int,
    iLeave int,
    iTotal int,
    tStartTime datetime,
    tStopTime datetime,
    sOUserName text collate nocase,
    sNUserName text collate nocase,
    sRemark text collate nocase,
    nHandOverCheck blob,
    iCloud tinyint
);

create table tLevelDetail (
    iLevel tinyint not null,
    sLevelName text collate nocase not null,
    sLevelScheme text collate nocase not null,
    iCountType tinyint,
    iScore int,
    iToScore int,
    iFeeDisc int,
    iSaleDisc int,
    bAutoUp bit,
    bAutoDown bit,
    sRemark text collate nocase,
    LevelDGuid text collate nocase,
    iID int,
    primary key (iLevel, sLevelName, sLevelScheme)
);

create table tLevelScheme (
    iSchemeID integer primary key autoincrement,
    sLevelScheme text collate nocase,
    bAdd bit,
    bEdit bit,
    bDelete bit,
    LevelSGuid text collate nocase
);

create table tMemberDayDetail (
    iID integer primary key autoincrement,
    sMDScheme text collate nocase,
    iType int,
    sValue text collate nocase,
    MDDGUID text collate nocase
);

create table tMemberDayScheme (
    sMDScheme text collate nocase not null,
    bAdd bit,
    bEdit bit,
    bDel bit,
    MDSGUID text collate nocase,
    primary key (sMDScheme)
);

create table tMenuList (
    iID integer primary key autoincrement,
    iParentID int,
    sMenuName text collate nocase,
    sURL text collate nocase,
    dtCreateDate datetime,
    dtEditDate datetime,
    iCreator int,
    iEditor int,
    iPriority int,
    iStatus int,
    bInClient bit,
    bLoadGroup bit
);

create table tClearData_LOG (
    id integer primary key autoincrement,
    operUser text collate nocase,
    OperTime datetime,
    backupFile text collate nocase,
    clearDesc text collate nocase,
    remark text collate nocase
);

create table tMgt_UserLog (
    UserLogID integer primary key autoincrement,
    UserID int,
    Type int,
    IP text collate nocase,
    Detailed text collate nocase,
    CreateDate datetime,
    Week int
);

create table tOperateLog (
    ID integer primary key autoincrement,
    OldInfo text collate nocase,
    NewInfo text collate nocase,
    CreateTime datetime not null,
    Operate int not null,
    Operator int not null,
    OperatorName text collate nocase,
    EntityType text collate nocase
);

create table tRole (
    iID integer primary key autoincrement,
    sRole text collate nocase,
    nRights blob,
    sRights text collate nocase,
    sZoneCode text collate nocase,
    sGroupCode text collate nocase,
    RoleGuid text collate nocase
);

create table tRoleArea (
    iID integer primary key autoincrement,
    sZoneCode text collate nocase,
    sRole text collate nocase
);

create table tRuleDetail (
    iID integer primary key autoincrement,
    bBoRate bit,
    iUseDays int,
    iUseTimeB int,
    iUseTimeE int,
    iPrice int,
    sRuleScheme text collate nocase,
    RuleDGuid text collate nocase
);

create table tRuleScheme (
    iSchemeID integer primary key autoincrement,
    sRuleScheme text collate nocase,
    RuleSGuid text collate nocase,
    nChainOpt blob
);

create table tUser (
    iID integer primary key autoincrement,
    sUserName text collate nocase,
    sPassword text collate nocase,
    sRole text collate nocase,
    sConsole text collate nocase,
    sSerialID text collate nocase,
    iSource int,
    sMD5Password text collate nocase,
    sMenus text collate nocase,
    UserGuid text collate nocase
);

create table tZone (
    sZoneCode text collate nocase not null,
    iZoneID int not null,
    sZoneName text collate nocase,
    primary key (sZoneCode)
);

create table tEverydayBookStastic (
    ID integer primary key autoincrement,
    sBarCode text collate nocase,
    sZoneCode text collate nocase,
    sGroupCode text collate nocase,
    CreateTime datetime,
    BookType int,
    Sum int
);

create table tEverydayCompanyLog (
    ID integer primary key autoincrement,
    sBarCode text collate nocase,
    sZoneCode text collate nocase,
    sGroupCode text collate nocase,
    CreateTime datetime,
    Sum real
);

create table tGoodsClass (
    sClassID text collate nocase not null,
    sClassName text collate nocase not null,
    primary key (sClassID)
);

create table tGoodsLog (
    iLogID integer primary key autoincrement,
    sLogID text collate nocase,
    tDateTime datetime,
    iBookType int,
    iOperType int,
    sGoodsID text collate nocase,
    sGoodsName text collate nocase,
    sGoodSort text collate nocase,
    sUnit text collate nocase,
    iPrice int,
    iAmount int,
    sProvider text collate nocase,
    sSerialID text collate nocase,
    iPayType int,
    iMoney int,
    iReal int,
    iBack int,
    iCash int,
    nLogCheck blob,
    sRemark text collate nocase,
    sUserName text collate nocase,
    sConsole text collate nocase
);

-- iID of tLevelDetail is an identity column that is not the key.
create trigger tLevelDetail_iID after insert on tLevelDetail when new.iID is null
begin
    update tLevelDetail set iID = new.rowid where rowid = new.rowid;
end;

-- Statistics the venue clients upload, read by the reports.
create table ComputerStatisticsHistory (
    ID integer primary key autoincrement,
    GroupCode text collate nocase,
    BarCode text collate nocase,
    BarName text collate nocase,
    TrueName text collate nocase,
    SerialID text collate nocase,
    UseTime int,
    Fee int,
    Times int,
    [Date] datetime
);
create table OnlineStatisticsHistory (
    ID integer primary key autoincrement,
    GroupCode text collate nocase,
    BarCode text collate nocase,
    [Date] datetime,
    [Hour] int,
    Members int
);

-- Clean-up requests from the clean-up page, done by CleanDataJob (iState 0 pending, 1 done); 1900-01-01 leaves
-- a table out.
create table tCleanTime (
    iID integer primary key autoincrement,
    dtMoneyTime datetime,
    dtAccountTime datetime,
    dtLoginTime datetime,
    dtHandTime datetime,
    dtMemberTime datetime,
    iState int,
    dtCreateTime datetime,
    dtCleanTime datetime
);

-- The queue of records for the uploader to send to the cloud server (bar_info by venue code, TMember by member
-- guid); iDelFlag 1 marks a delete.
create table tUploadYumWeb (
    iID integer primary key autoincrement,
    sDataType text collate nocase,
    sGuid text collate nocase,
    iDelFlag int,
    sRemark text collate nocase,
    dtCreateTime datetime
);

-- The menu tree Home/Index shows; top-level rows have parent 0.
insert into tMenuList (iID, iParentID, sMenuName, sURL, iPriority, iStatus) values
    (1, 0, '门店管理', '/Bar/Index', 1, 1),
    (11, 1, '门店信息', '/Bar/Admin', 1, 1),
    (12, 1, '门店分组', '/Bar/Group', 2, 1),
    (13, 1, '会员等级', '/Bar/Level', 3, 1),
    (2, 0, '方案管理', '/Scheme/Chain', 2, 1),
    (21, 2, '连锁方案', '/Scheme/Chain', 1, 1),
    (22, 2, '充值方案', '/Scheme/Deposit', 2, 1),
    (23, 2, '自动充值', '/Scheme/AutoDeposit', 3, 1),
    (24, 2, '计费方案', '/Scheme/Rule', 4, 1),
    (3, 0, '会员管理', '/Member/Index', 3, 1),
    (31, 3, '会员账目', '/Member/Account', 1, 1),
    (32, 3, '异常账目', '/Member/Search', 2, 1),
    (33, 3, '在线会员', '/Member/Online', 3, 1),
    (34, 3, '会员统计', '/Member/NewMember', 4, 1),
    (35, 3, '充值统计', '/Member/ChargeMember', 5, 1),
    (4, 0, '日志查询', '/Log/Index', 4, 1),
    (41, 4, '上机日志', '/Log/Computer', 1, 1),
    (42, 4, '上机记录查询', '/Log/ComputerSearch', 2, 1),
    (43, 4, '交班记录', '/Log/HandOver', 3, 1),
    (5, 0, '系统设置', '/Setting/Index', 5, 1),
    (51, 5, '用户管理', '/Setting/User', 1, 1),
    (52, 5, '角色管理', '/Setting/Role', 2, 1),
    (53, 5, '菜单', '/Setting/Menu', 3, 1),
    (54, 5, '数据清理', '/Setting/CleanData', 4, 1),
    (55, 5, '清理日志', '/Setting/ClearData_LOG', 5, 1);

-- The first user: admin, password admin (MD5 in lower case, as the user page stores it).
insert into tUser (iID, sUserName, sMD5Password, sMenus) values
    (1, 'admin', '21232f297a57a5a743894a0e4a801fc3', '[1,11,12,13,2,21,22,23,24,3,31,32,33,34,35,4,41,42,43,5,51,52,53,54,55]');
