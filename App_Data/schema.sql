-- The SMS Service database: every table and column that DatabaseOperations' SQL names.
-- The SMS gateway fills SimpleSMSStates, GroupSMSStates and ReceivedSMSList.
CREATE TABLE UserAccountsTbl (ID INTEGER PRIMARY KEY, usNick TEXT, usPassword TEXT, usName TEXT, usSurname TEXT);
CREATE TABLE CountryCodeList (ID INTEGER PRIMARY KEY, countryName TEXT, CountryCode TEXT);
CREATE TABLE RecipientGroups (ID INTEGER PRIMARY KEY, groupName TEXT);
CREATE TABLE RecipientList (ID INTEGER PRIMARY KEY, usName TEXT, usSurname TEXT, usPhoneNumber TEXT, usDescription TEXT);
CREATE TABLE RecipientGroupRelations (groupID INTEGER, recipientID INTEGER);
CREATE TABLE SimpleSMSList (ID INTEGER PRIMARY KEY, usSenderPhone TEXT, usSMSText TEXT, usComputerName TEXT, usTimeStamp TEXT, userID INTEGER);
CREATE TABLE SimpleSMSStates (recordID INTEGER, usComputerName TEXT, smsMsgRef INTEGER, smsDeliveryStatus TEXT, smsDeliveryTimestamp TEXT);
CREATE TABLE GroupSMSList (ID INTEGER PRIMARY KEY, egTimeStamp TEXT, egSMSText TEXT, recGroupID INTEGER, userID INTEGER);
CREATE TABLE GroupSMSStates (recordID INTEGER, usPhoneNumber TEXT, smsMsgRef INTEGER, smsDeliveryStatus TEXT, smsDeliveryTimestamp TEXT);
CREATE TABLE ReceivedSMSList (ID INTEGER PRIMARY KEY, recSenderPhoneNumber TEXT, recSendTimeStamp TEXT, recSMSText TEXT);
