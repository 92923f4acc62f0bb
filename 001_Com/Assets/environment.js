var CAR_LOOKUP_HOST = 'http://127.0.0.1:8765';
var CAR_LOOKUP_PATH = '/api/v1/vehicles';
var REPAIR_INFO_HOST = 'http://127.0.0.1:8765';
var REPAIR_INFO_PATH = '/api/v1/devices';
