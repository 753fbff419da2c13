-- The tables of the local update database (SQLite), matching Model/Feuu.ssdl. Every statement
-- is CREATE TABLE IF NOT EXISTS, so running the script on a database that has the tables changes
-- nothing. Guid columns hold text (the connection string sets BinaryGUID=False), datetime columns
-- text in the form yyyy-MM-dd HH:mm:ss.FFFFFFF (its DateTimeFormatString).

CREATE TABLE IF NOT EXISTS "FileData" (
    "Guid" uniqueidentifier NOT NULL PRIMARY KEY,
    "FileName" nvarchar,
    "Data" blob,
    "Checksum" nvarchar,
    "FileTypeID" uniqueidentifier NOT NULL,
    "TimeStamp" datetime NOT NULL
);

CREATE TABLE IF NOT EXISTS "FileType" (
    "ID" uniqueidentifier NOT NULL PRIMARY KEY,
    "Type" nvarchar,
    "TimeStamp" datetime
);

CREATE TABLE IF NOT EXISTS "EmbeddedSoftware" (
    "ID" uniqueidentifier NOT NULL PRIMARY KEY,
    "Name" nvarchar,
    "Description" nvarchar,
    "FirmwareName" nvarchar,
    "FirmwareNumber" nvarchar,
    "DNumberID" uniqueidentifier NOT NULL,
    "GeneratedBy" nvarchar,
    "GeneratedOn" nvarchar,
    "CompatibleProcessorBoard" nvarchar,
    "CompatibleBootLoader" nvarchar,
    "CompatibleDriveFirmware" nvarchar,
    "CompatibleDriveModule" nvarchar,
    "FileInformation" nvarchar,
    "FileCRC" nvarchar,
    "ReleaseVersion" bit NOT NULL,
    "CurrentReleaseVersion" bit NOT NULL,
    "HeaderID" uniqueidentifier NOT NULL,
    "BinFileID" uniqueidentifier NOT NULL,
    "DatFileID" uniqueidentifier NOT NULL,
    "TimeStamp" datetime NOT NULL,
    "CompatiblePumpModel" nvarchar
);

CREATE TABLE IF NOT EXISTS "ParameterInformation" (
    "ID" uniqueidentifier NOT NULL PRIMARY KEY,
    "FileDataID" uniqueidentifier NOT NULL,
    "ParameterSetNumber" nvarchar,
    "ParameterSetName" nvarchar,
    "GeneratedBy" nvarchar,
    "GeneratedOn" nvarchar,
    "CompatibleDriveFirmware" nvarchar,
    "CompatibleDriveModule" nvarchar,
    "CompatibleProcessorBoard" nvarchar,
    "TimeStamp" datetime NOT NULL,
    "CompatiblePumpModel" nvarchar
);
