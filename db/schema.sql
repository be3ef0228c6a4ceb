-- Tables of the planning database as the program's EF Core model (model/codefirst, SyncPlanContext)
-- maps them, for MySQL/MariaDB. Loaded into an empty database by create-database.sh.

CREATE TABLE `CM_REVISION` (
    `REV` bigint NOT NULL AUTO_INCREMENT,
    `TIMESTAMP` bigint NULL,
    CONSTRAINT `PK_CM_REVISION` PRIMARY KEY (`REV`)
) CHARACTER SET utf8mb4;


CREATE TABLE `cm_scenario` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SITE_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `MODULE_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DESCRIPTION` varchar(40) CHARACTER SET utf8mb4 NULL,
    `EXTRA_INFO` longtext CHARACTER SET utf8mb4 NULL,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NULL,
    `IS_FINAL` tinyint(1) NULL,
    `IS_PUBLISHED` tinyint(1) NULL,
    `CONFIRM_TIME` datetime(6) NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATED_AT` datetime(6) NULL,
    `NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_cm_scenario` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `cm_scenario_version` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `DESCRIPTION` varchar(40) CHARACTER SET utf8mb4 NULL,
    `IS_FINAL` tinyint(1) NULL,
    `CONFIRM_TIME` datetime(6) NULL,
    `STATUS` varchar(20) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATED_AT` datetime(6) NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_cm_scenario_version` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `cm_user` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `LOGIN_ID` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `NAME` varchar(80) CHARACTER SET utf8mb4 NULL,
    `PWD` varchar(128) CHARACTER SET utf8mb4 NULL,
    `PASSWORD_EXPIRE` datetime(6) NULL,
    `SALT` varchar(40) CHARACTER SET utf8mb4 NULL,
    `API_KEY` varchar(128) CHARACTER SET utf8mb4 NULL,
    `EMAIL` varchar(254) CHARACTER SET utf8mb4 NULL,
    `STATUS` varchar(8) CHARACTER SET utf8mb4 NOT NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_cm_user` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `cm_user_config` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `LOGIN_ID` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `VALUE` longtext CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_cm_user_config` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spc_code_master` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `GROUP_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `CATEGORY` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DESCRIPTION` varchar(1024) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spc_code_master` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spc_gantt_activity_color` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR` varchar(100) CHARACTER SET utf8mb4 NULL,
    `APPLY_ORDER` int NOT NULL,
    `COLOR_CODE` varchar(20) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spc_gantt_activity_color` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spc_strategy` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `MODULE_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `STRATEGY_NAME` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `PARAM_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `PARAM_VALUE` varchar(255) CHARACTER SET utf8mb4 NULL,
    `APPLY` tinyint(1) NOT NULL,
    CONSTRAINT `PK_spc_strategy` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_boh` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `SKILL_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `IS_ELASTIC_TIME` tinyint(1) NOT NULL,
    `PREPARE_MAN_CNT` decimal(65,30) NOT NULL,
    `PROCESS_MAN_CNT` decimal(65,30) NOT NULL,
    `TEARDOWN_MAN_CNT` decimal(65,30) NOT NULL,
    `ITEM_QUANTITY` decimal(65,30) NOT NULL,
    CONSTRAINT `PK_spp_boh` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_bom` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `BOM_VER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `BOM_TYPE` varchar(10) CHARACTER SET utf8mb4 NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `COMP_ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_QUANTITY` decimal(65,30) NOT NULL,
    `COMP_QUANTITY` decimal(65,30) NOT NULL,
    CONSTRAINT `PK_spp_bom` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_bom_coproduct` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_QUANTITY` decimal(65,30) NOT NULL,
    `CO_ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `CO_ITEM_QUANTITY` decimal(65,30) NOT NULL,
    CONSTRAINT `PK_spp_bom_coproduct` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_bor` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SUB_RESOURCE_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SUB_RESOURCE2_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ITEM_QUANTITY` decimal(65,30) NOT NULL,
    `PREPARE_TIME` decimal(65,30) NOT NULL,
    `TACT_TIME` decimal(65,30) NOT NULL,
    `FLOW_TIME` decimal(65,30) NOT NULL,
    `TEARDOWN_TIME` decimal(65,30) NOT NULL,
    `PRIORITY` int NOT NULL,
    `IS_USED` tinyint(1) NOT NULL,
    `OCCUPY_MODE` longtext CHARACTER SET utf8mb4 NULL,
    `REQUIRE_CNT` decimal(65,30) NOT NULL,
    `BATCH_SIZE` decimal(65,30) NOT NULL,
    `EFFECTIVE_DATE` datetime(6) NOT NULL,
    `EXPIRATION_DATE` datetime(6) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `BOR_FACTOR01` decimal(65,30) NULL,
    `BOR_FACTOR02` decimal(65,30) NULL,
    `BOR_FACTOR03` decimal(65,30) NULL,
    `BOR_FACTOR04` decimal(65,30) NULL,
    `BOR_FACTOR05` decimal(65,30) NULL,
    `BOR_FACTOR06` decimal(65,30) NULL,
    `BOR_FACTOR07` decimal(65,30) NULL,
    `BOR_FACTOR08` decimal(65,30) NULL,
    `BOR_FACTOR09` decimal(65,30) NULL,
    `BOR_FACTOR10` decimal(65,30) NULL,
    `MIN_BATCH_SIZE` decimal(65,30) NULL,
    `NO_AUTO_PLAN` tinyint(1) NOT NULL,
    `REQUIRE_SUB_CNT` decimal(65,30) NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_bor` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_break_calendar` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `BREAK_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NULL,
    `DESCRIPTION` varchar(255) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_break_calendar` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_customer` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `CUSTOMER_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CUSTOMER_TYPE` varchar(1) CHARACTER SET utf8mb4 NULL,
    `CORPORATE_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CURRENCY` varchar(3) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `CUSTOMER_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DOMESTIC` varchar(1) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_customer` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_daily_worktime` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `PERIOD_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PATTERN_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `START_TIME` varchar(4) CHARACTER SET utf8mb4 NOT NULL,
    `END_TIME` varchar(4) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_daily_worktime` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_demand` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DEMAND_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DEMAND_TYPE` int NOT NULL,
    `DEMAND_STATUS` varchar(1) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PRODUCT_VER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `RELEASE_DATE` datetime(6) NULL,
    `DUE_DATE` datetime(6) NOT NULL,
    `DELIVERY_DATE` datetime(6) NOT NULL,
    `ORIGIN_QUANTITY` decimal(65,30) NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `CUSTOMER_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SO_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SO_NUM` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ORDER_SEQ` int NOT NULL,
    `IN_SCOPE` tinyint(1) NOT NULL,
    `DESCRIPTION` varchar(120) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `DEMAND_ATTR01` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR02` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR03` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR04` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR05` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR06` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR07` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR08` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR09` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DEMAND_ATTR10` varchar(100) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_demand` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_demand_item_pegging` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_demand_item_pegging` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_division` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_NAME` varchar(256) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_division` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_gantt_demand_color_set` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SET_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `DEMAND_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ITEM_NAME` varchar(256) CHARACTER SET utf8mb4 NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DUE_DATE` datetime(6) NULL,
    `START_DATE` datetime(6) NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_gantt_demand_color_set` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_gantt_item_color_set` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_gantt_item_color_set` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_gantt_item_group` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_gantt_item_group` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_gantt_task_color_set` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    CONSTRAINT `PK_spp_gantt_task_color_set` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_human_capa_plan` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `SKILL_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NOT NULL,
    `CAPA_TIME` decimal(65,30) NOT NULL,
    `USE_TIME` decimal(65,30) NOT NULL,
    `SLACK_PERCENT` int NOT NULL,
    `HUMAN_COUNT` decimal(65,30) NOT NULL,
    `USE_COUNT` decimal(65,30) NOT NULL,
    `PLAN_QUANTITY` decimal(65,30) NOT NULL,
    `OPP_QUANTITY` decimal(65,30) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_human_capa_plan` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_human_resource` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `SKILL_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `FIXED_QUANTITY` int NULL,
    `SLACK_PERCENT` int NOT NULL,
    `IN_SCOPE` tinyint(1) NOT NULL,
    `EFFECTIVE_DATE` datetime(6) NOT NULL,
    `EXPIRATION_DATE` datetime(6) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_human_resource` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_human_resource_capa` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `SKILL_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    CONSTRAINT `PK_spp_human_resource_capa` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_inventory` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `ARRIVAL_DATE` datetime(6) NOT NULL,
    `ARRIVAL_RANDOM_TIME` int NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    CONSTRAINT `PK_spp_inventory` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_inventory_trend` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_inventory_trend` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_item` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_NAME` varchar(256) CHARACTER SET utf8mb4 NULL,
    `ITEM_GROUP` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ITEM_TYPE` int NOT NULL,
    `UOM` varchar(20) CHARACTER SET utf8mb4 NOT NULL,
    `LEAD_TIME` int NULL,
    `LOT_SIZE` decimal(65,30) NOT NULL,
    `IS_CRITICAL` tinyint(1) NOT NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CURRENCY` varchar(20) CHARACTER SET utf8mb4 NULL,
    `UNIT_PRICE` decimal(65,30) NOT NULL,
    `PS_SEGMENT` int NULL,
    `EFFECTIVE_DATE` datetime(6) NULL,
    `EXPIRATION_DATE` datetime(6) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `ITEM_ATTR01` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR02` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR03` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR04` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR05` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR06` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR07` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR08` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR09` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR10` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR11` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR12` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR13` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR14` varchar(100) CHARACTER SET utf8mb4 NULL,
    `ITEM_ATTR15` varchar(100) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_item` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_item_setup_type` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SETUP_TYPE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `TYPE_VALUE` varchar(100) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_item_setup_type` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_mfg_order` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `MO_CODE` varchar(60) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PRODUCT_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DEMAND_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DEMAND_TYPE` int NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `OPERATION_STATUS` int NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RELEASE_DATE` datetime(6) NULL,
    `DUE_DATE` datetime(6) NOT NULL,
    `START_DATE` datetime(6) NULL,
    `END_DATE` datetime(6) NULL,
    `ORIGIN_QUANTITY` decimal(65,30) NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `MAKE_QUANTITY` decimal(65,30) NOT NULL,
    `PRIORITY` int NOT NULL,
    `FIXED` tinyint(1) NOT NULL,
    `IN_SCOPE` tinyint(1) NOT NULL,
    `DESCRIPTION` varchar(256) CHARACTER SET utf8mb4 NULL,
    `ORDER_SEQ` int NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `MO_ATTR01` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR02` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR03` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR04` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR05` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR06` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR07` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR08` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR09` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MO_ATTR10` varchar(100) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_mfg_order` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_operation` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_NAME` varchar(256) CHARACTER SET utf8mb4 NULL,
    `OPERATION_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_operation` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_operation_schedule` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `MO_CODE` varchar(60) CHARACTER SET utf8mb4 NOT NULL,
    `SEQ_NO` varchar(20) CHARACTER SET utf8mb4 NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(80) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(80) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `SUB_RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `SKILL_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SUB_RESOURCE2_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `MAN_CNT` decimal(65,30) NOT NULL,
    `PREPARE_START_TIME` datetime(6) NOT NULL,
    `PREPARE_END_TIME` datetime(6) NOT NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NOT NULL,
    `TEARDOWN_START_TIME` datetime(6) NOT NULL,
    `TEARDOWN_END_TIME` datetime(6) NOT NULL,
    `SETUP_TIME` decimal(65,30) NOT NULL,
    `PREPARE_TIME` decimal(65,30) NOT NULL,
    `PROCESS_TIME` decimal(65,30) NOT NULL,
    `TEARDOWN_TIME` decimal(65,30) NOT NULL,
    `YIELD` decimal(65,30) NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `MAKE_QUANTITY` decimal(65,30) NOT NULL,
    `RESOURCE_CNT` int NOT NULL,
    `OPERATION_DUE_DATE` datetime(6) NULL,
    `FIXED` tinyint(1) NOT NULL,
    `FIX_MODE` varchar(2) CHARACTER SET utf8mb4 NOT NULL,
    `FIXED_START_TIME` datetime(6) NULL,
    `CAMPAIGN_ID` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CAMPAIGN_SEQ` int NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `OPERATION_STATUS` int NOT NULL,
    `IS_PARALLEL` tinyint(1) NOT NULL,
    `DESCRIPTION` varchar(256) CHARACTER SET utf8mb4 NULL,
    `PLANNER_NOTE` varchar(256) CHARACTER SET utf8mb4 NULL,
    `COLOR_CODE` varchar(6) CHARACTER SET utf8mb4 NULL,
    `APPROVAL_STATUS` varchar(6) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_operation_schedule` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_operation_task` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `MO_CODE` varchar(60) CHARACTER SET utf8mb4 NOT NULL,
    `SEQ_NO` varchar(20) CHARACTER SET utf8mb4 NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(80) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_NAME` varchar(256) CHARACTER SET utf8mb4 NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_NAME` varchar(80) CHARACTER SET utf8mb4 NULL,
    `OPERATION_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `BOM_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `QUANTITY` decimal(65,30) NOT NULL,
    `BREAKABLE` tinyint(1) NOT NULL,
    `LAST_OP` tinyint(1) NOT NULL,
    `SPT_MODEL` varchar(3) CHARACTER SET utf8mb4 NOT NULL,
    `SCH_MODE` varchar(1) CHARACTER SET utf8mb4 NULL,
    `CAMPAIGN_ID` varchar(50) CHARACTER SET utf8mb4 NULL,
    `STARTABLE_TIME` decimal(65,30) NOT NULL,
    `PREPARE_TIME` decimal(65,30) NOT NULL,
    `TEARDOWN_TIME` decimal(65,30) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_operation_task` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_parameter` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PARAM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PARAM_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `PARAM_VALUE` varchar(1024) CHARACTER SET utf8mb4 NULL,
    `PARAM_TYPE` varchar(10) CHARACTER SET utf8mb4 NULL,
    `PARAM_DESC` varchar(2048) CHARACTER SET utf8mb4 NULL,
    `DISPLAY` tinyint(1) NOT NULL,
    `APPLY` tinyint(1) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_parameter` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_plan_guide` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `GUIDE_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_ATTR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ITEM_VALUE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_ATTR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_VALUE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NOT NULL,
    `GUIDE_FACTOR_ATTR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `GUIDE_VALUE` decimal(65,30) NULL,
    `GUIDE_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_plan_guide` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_product_version` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PRODUCT_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `BOM_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SOURCING_RATIO` decimal(65,30) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_product_version` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_resource` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_TYPE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `INOUT_TYPE` varchar(10) CHARACTER SET utf8mb4 NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_MODEL` varchar(40) CHARACTER SET utf8mb4 NULL,
    `QUANTITY` int NOT NULL,
    `CAPA_FACTOR` decimal(65,30) NOT NULL,
    `BATCH_SIZE` decimal(65,30) NOT NULL,
    `SLACK_PERCENT` int NOT NULL,
    `COST` decimal(65,30) NOT NULL,
    `STATUS` varchar(20) CHARACTER SET utf8mb4 NULL,
    `IS_BREAKABLE` tinyint(1) NOT NULL,
    `DISPLAY_ORDER` int NOT NULL,
    `IN_SCOPE` tinyint(1) NOT NULL,
    `IS_VIRTUAL` tinyint(1) NOT NULL,
    `DISPLAY` tinyint(1) NOT NULL,
    `NO_AUTO_PLAN` tinyint(1) NOT NULL,
    `EFFECTIVE_DATE` datetime(6) NOT NULL,
    `EXPIRATION_DATE` datetime(6) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    `WORK_BREAK_TYPE` varchar(80) CHARACTER SET utf8mb4 NULL,
    `FORBID_BREAK_TYPE` varchar(80) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR01` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR02` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR03` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR04` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR05` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR06` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR07` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR08` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR09` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RES_ATTR10` varchar(100) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_resource` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_resource_break` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NULL,
    `BREAK_TYPE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DESCRIPTION` varchar(255) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_resource_break` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_routing` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `NEXT_OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_spp_routing` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_setup_time` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `SETUP_TYPE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `FROM_VALUE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `TO_VALUE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `SETUP_TIME` int NOT NULL,
    CONSTRAINT `PK_spp_setup_time` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_task_relation` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `MO_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `NEXT_MO_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `NEXT_OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `RELATION_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `MOVE_TIME` decimal(65,30) NULL,
    `MAX_WAIT_TIME` decimal(65,30) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_spp_task_relation` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `sps_break_calendar` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SOURCE_ID` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `BREAK_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `START_TIME` datetime(6) NOT NULL,
    `END_TIME` datetime(6) NULL,
    `DESCRIPTION` varchar(255) CHARACTER SET utf8mb4 NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_sps_break_calendar` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `sps_holiday` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `HOLIDAY_YEAR` varchar(10) CHARACTER SET utf8mb4 NOT NULL,
    `HOLIDAY_MONTH` varchar(10) CHARACTER SET utf8mb4 NOT NULL,
    `HOLIDAY_DAY` varchar(10) CHARACTER SET utf8mb4 NOT NULL,
    `HOLIDAY_NAME` varchar(256) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_sps_holiday` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `sps_product_version` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ITEM_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PRODUCT_VER` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NULL,
    CONSTRAINT `PK_sps_product_version` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `sps_resource` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NOT NULL,
    `EFFECTIVE_DATE` datetime(6) NOT NULL,
    `NO_AUTO_PLAN` tinyint(1) NOT NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_sps_resource` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `sps_work_calendar` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `SOURCE_ID` varchar(40) CHARACTER SET utf8mb4 NULL,
    `PRESET_NAME` varchar(100) CHARACTER SET utf8mb4 NULL,
    `SEGMENT` varchar(40) CHARACTER SET utf8mb4 NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `WORK_DATE` datetime(6) NULL,
    `DAILY_WORK_PATTERN` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_QUANTITY` decimal(65,30) NOT NULL,
    `CAPA_FACTOR` decimal(65,30) NOT NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATED_AT` datetime(6) NULL,
    CONSTRAINT `PK_sps_work_calendar` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `spt_operation_schedule` (
    `ID` bigint NOT NULL AUTO_INCREMENT,
    `OPERATION_SCHEDULE_ID` bigint NOT NULL,
    `CHANGE_TYPE` varchar(10) CHARACTER SET utf8mb4 NOT NULL,
    `CHANGED_BY` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `CHANGED_FROM` varchar(40) CHARACTER SET utf8mb4 NOT NULL,
    `CHANGE_REASON` varchar(255) CHARACTER SET utf8mb4 NULL,
    `USER_ID` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATED_AT` datetime(6) NOT NULL,
    CONSTRAINT `PK_spt_operation_schedule` PRIMARY KEY (`ID`)
) CHARACTER SET utf8mb4;


CREATE TABLE `SPP_OPERATION_AUD` (
    `ID` bigint NOT NULL,
    `REV` bigint NOT NULL,
    `REVTYPE` tinyint unsigned NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SCENARIO_NAME_MOD` tinyint(1) NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SCENARIO_VERSION_MOD` tinyint(1) NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `PLANT_CODE_MOD` tinyint(1) NULL,
    `ROUTING_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ROUTING_CODE_MOD` tinyint(1) NULL,
    `ROUTING_VER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `ROUTING_VER_MOD` tinyint(1) NULL,
    `OPERATION_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `OPERATION_CODE_MOD` tinyint(1) NULL,
    `OPERATION_TYPE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `OPERATION_TYPE_MOD` tinyint(1) NULL,
    `OPERATION_NAME` varchar(80) CHARACTER SET utf8mb4 NULL,
    `OPERATION_NAME_MOD` tinyint(1) NULL,
    `PREPARE_TIME` decimal(65,30) NULL,
    `PREPARE_TIME_MOD` tinyint(1) NULL,
    `PROCESS_TIME` decimal(65,30) NULL,
    `PROCESS_TIME_MOD` tinyint(1) NULL,
    `TEARDOWN_TIME` decimal(65,30) NULL,
    `TEARDOWN_TIME_MOD` tinyint(1) NULL,
    `SCH_MODE` varchar(1) CHARACTER SET utf8mb4 NULL,
    `SCH_MODE_MOD` tinyint(1) NULL,
    `IS_BREAKABLE` tinyint(1) NULL,
    `IS_BREAKABLE_MOD` tinyint(1) NULL,
    `SPT_MODEL` varchar(3) CHARACTER SET utf8mb4 NULL,
    `SPT_MODEL_MOD` tinyint(1) NULL,
    `YIELD` decimal(65,30) NULL,
    `YIELD_MOD` tinyint(1) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATOR_MOD` tinyint(1) NULL,
    `CREATED_AT` datetime(6) NULL,
    `CREATED_AT_MOD` tinyint(1) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATER_MOD` tinyint(1) NULL,
    `UPDATED_AT` datetime(6) NULL,
    `UPDATED_AT_MOD` tinyint(1) NULL,
    CONSTRAINT `PK_SPP_OPERATION_AUD` PRIMARY KEY (`ID`, `REV`),
    CONSTRAINT `FK_SPP_OPERATION_AUD_CM_REVISION_REV` FOREIGN KEY (`REV`) REFERENCES `CM_REVISION` (`REV`) ON DELETE CASCADE
) CHARACTER SET utf8mb4;


CREATE TABLE `spp_operation_schedule_aud` (
    `ID` bigint NOT NULL,
    `REV` bigint NOT NULL,
    `REVTYPE` tinyint unsigned NULL,
    `SCENARIO_NAME` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SCENARIO_NAME_MOD` tinyint(1) NULL,
    `SCENARIO_VERSION` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SCENARIO_VERSION_MOD` tinyint(1) NULL,
    `MO_CODE` varchar(60) CHARACTER SET utf8mb4 NULL,
    `MO_CODE_MOD` tinyint(1) NULL,
    `SEQ_NO` varchar(20) CHARACTER SET utf8mb4 NULL,
    `SEQ_NO_MOD` tinyint(1) NULL,
    `ITEM_ID` varchar(120) CHARACTER SET utf8mb4 NULL,
    `ITEM_ID_MOD` tinyint(1) NULL,
    `PLANT_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `PLANT_CODE_MOD` tinyint(1) NULL,
    `ITEM_CODE` varchar(80) CHARACTER SET utf8mb4 NULL,
    `ITEM_CODE_MOD` tinyint(1) NULL,
    `OPERATION_CODE` varchar(80) CHARACTER SET utf8mb4 NULL,
    `OPERATION_CODE_MOD` tinyint(1) NULL,
    `OPERATION_STATUS` int NULL,
    `OPERATION_STATUS_MOD` tinyint(1) NULL,
    `RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `RESOURCE_CODE_MOD` tinyint(1) NULL,
    `DIVISION_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `DIVISION_CODE_MOD` tinyint(1) NULL,
    `SUB_RESOURCE_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `SUB_RESOURCE_CODE_MOD` tinyint(1) NULL,
    `SUB_RESOURCE2_CODE` varchar(100) CHARACTER SET utf8mb4 NULL,
    `SUB_RESOURCE2_CODE_MOD` tinyint(1) NULL,
    `SKILL_CODE` varchar(40) CHARACTER SET utf8mb4 NULL,
    `SKILL_CODE_MOD` tinyint(1) NULL,
    `MAN_CNT` decimal(65,30) NULL,
    `MAN_CNT_MOD` tinyint(1) NULL,
    `PREPARE_START_TIME` datetime(6) NULL,
    `PREPARE_START_TIME_MOD` tinyint(1) NULL,
    `PREPARE_END_TIME` datetime(6) NULL,
    `PREPARE_END_TIME_MOD` tinyint(1) NULL,
    `START_TIME` datetime(6) NULL,
    `START_TIME_MOD` tinyint(1) NULL,
    `END_TIME` datetime(6) NULL,
    `END_TIME_MOD` tinyint(1) NULL,
    `TEARDOWN_START_TIME` datetime(6) NULL,
    `TEARDOWN_START_TIME_MOD` tinyint(1) NULL,
    `TEARDOWN_END_TIME` datetime(6) NULL,
    `TEARDOWN_END_TIME_MOD` tinyint(1) NULL,
    `SETUP_TIME` decimal(65,30) NULL,
    `SETUP_TIME_MOD` tinyint(1) NULL,
    `PREPARE_TIME` decimal(65,30) NULL,
    `PREPARE_TIME_MOD` tinyint(1) NULL,
    `PROCESS_TIME` decimal(65,30) NULL,
    `PROCESS_TIME_MOD` tinyint(1) NULL,
    `TEARDOWN_TIME` decimal(65,30) NULL,
    `TEARDOWN_TIME_MOD` tinyint(1) NULL,
    `YIELD` decimal(65,30) NULL,
    `YIELD_MOD` tinyint(1) NULL,
    `QUANTITY` decimal(65,30) NULL,
    `QUANTITY_MOD` tinyint(1) NULL,
    `MAKE_QUANTITY` decimal(65,30) NULL,
    `MAKE_QUANTITY_MOD` tinyint(1) NULL,
    `RESOURCE_CNT` int NULL,
    `RESOURCE_CNT_MOD` tinyint(1) NULL,
    `OPERATION_DUE_DATE` datetime(6) NULL,
    `OPERATION_DUE_DATE_MOD` tinyint(1) NULL,
    `FIXED` tinyint(1) NULL,
    `FIXED_MOD` tinyint(1) NULL,
    `FIX_MODE` varchar(2) CHARACTER SET utf8mb4 NULL,
    `FIX_MODE_MOD` tinyint(1) NULL,
    `FIXED_START_TIME` datetime(6) NULL,
    `FIXED_START_TIME_MOD` tinyint(1) NULL,
    `CAMPAIGN_ID` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CAMPAIGN_ID_MOD` tinyint(1) NULL,
    `CAMPAIGN_SEQ` int NULL,
    `CAMPAIGN_SEQ_MOD` tinyint(1) NULL,
    `CREATOR` varchar(40) CHARACTER SET utf8mb4 NULL,
    `CREATOR_MOD` tinyint(1) NULL,
    `CREATED_AT` datetime(6) NULL,
    `CREATED_AT_MOD` tinyint(1) NULL,
    `UPDATER` varchar(40) CHARACTER SET utf8mb4 NULL,
    `UPDATER_MOD` tinyint(1) NULL,
    `UPDATED_AT` datetime(6) NULL,
    `UPDATED_AT_MOD` tinyint(1) NULL,
    `IS_PARALLEL` tinyint(1) NULL,
    `IS_PARALLEL_MOD` tinyint(1) NULL,
    `DESCRIPTION` varchar(256) CHARACTER SET utf8mb4 NULL,
    `DESCRIPTION_MOD` tinyint(1) NULL,
    `PLANNER_NOTE` varchar(256) CHARACTER SET utf8mb4 NULL,
    `PLANNER_NOTE_MOD` tinyint(1) NULL,
    CONSTRAINT `PK_spp_operation_schedule_aud` PRIMARY KEY (`ID`, `REV`),
    CONSTRAINT `FK_spp_operation_schedule_aud_CM_REVISION_REV` FOREIGN KEY (`REV`) REFERENCES `CM_REVISION` (`REV`) ON DELETE CASCADE
) CHARACTER SET utf8mb4;


CREATE TABLE `SPS_ITEM_AUD` (
    `ID` bigint NOT NULL,
    `REV` bigint NOT NULL,
    `REVTYPE` tinyint unsigned NULL,
    CONSTRAINT `PK_SPS_ITEM_AUD` PRIMARY KEY (`ID`, `REV`),
    CONSTRAINT `FK_SPS_ITEM_AUD_CM_REVISION_REV` FOREIGN KEY (`REV`) REFERENCES `CM_REVISION` (`REV`) ON DELETE CASCADE
) CHARACTER SET utf8mb4;


CREATE INDEX `IX_SPP_OPERATION_AUD_REV` ON `SPP_OPERATION_AUD` (`REV`);


CREATE INDEX `IX_spp_operation_schedule_aud_REV` ON `spp_operation_schedule_aud` (`REV`);


CREATE INDEX `IX_SPS_ITEM_AUD_REV` ON `SPS_ITEM_AUD` (`REV`);



