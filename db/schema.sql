CREATE DATABASE IF NOT EXISTS SmartDealer;
USE SmartDealer;

CREATE TABLE IF NOT EXISTS SmartDealerTransactionCallLog (
  GroupId TEXT,
  DealerId TEXT,
  ClientId TEXT,
  MktSegId BIGINT,
  Token BIGINT,
  OrderDate BIGINT,
  DealerClientOrderNo BIGINT,
  ExchOrderNo BIGINT,
  IVRSessionId TEXT,
  IVRFileName TEXT,
  IVRDateTime TEXT,
  CallerId BIGINT,
  IVRClientName TEXT,
  Remarks TEXT,
  LastUpdatedTime BIGINT
);

DELIMITER //
CREATE OR REPLACE PROCEDURE stp_AddOrUpdateSmartDealerTransactionCallLog(
  pGroupId TEXT, pDealerId TEXT, pClientId TEXT, pMktSegId BIGINT, pToken BIGINT,
  pOrderDate BIGINT, pDealerClientOrderNo BIGINT, pExchOrderNo BIGINT,
  pIVRSessionId TEXT, pIVRFileName TEXT, pIVRDateTime TEXT, pCallerId BIGINT,
  pIVRClientName TEXT, pRemarks TEXT, pLastUpdatedTime BIGINT, pAddOrUpdate INT)
BEGIN
  IF pAddOrUpdate = 1 THEN
    INSERT INTO SmartDealerTransactionCallLog VALUES (
      pGroupId, pDealerId, pClientId, pMktSegId, pToken, pOrderDate, pDealerClientOrderNo, pExchOrderNo,
      pIVRSessionId, pIVRFileName, pIVRDateTime, pCallerId, pIVRClientName, pRemarks, pLastUpdatedTime);
  ELSE
    UPDATE SmartDealerTransactionCallLog
    SET MktSegId = pMktSegId, Token = pToken, ExchOrderNo = pExchOrderNo, IVRSessionId = pIVRSessionId,
        IVRFileName = pIVRFileName, IVRDateTime = pIVRDateTime, CallerId = pCallerId,
        IVRClientName = pIVRClientName, Remarks = pRemarks, LastUpdatedTime = pLastUpdatedTime
    WHERE GroupId = pGroupId AND DealerId = pDealerId AND ClientId = pClientId
      AND OrderDate = pOrderDate AND DealerClientOrderNo = pDealerClientOrderNo;
  END IF;
END//
DELIMITER ;
